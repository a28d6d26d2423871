/*
 * Passes only non-blank strings that name an existing path, after the base required check.
 */
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace LorvaTia.ViewModel.Attributes
{
    [Obfuscation]
    public class PathExistAttribute : RequiredAttribute
    {
        public override bool IsValid(object value)
        {
            var baseValidate = base.IsValid(value);
            if (!baseValidate)
            {
                return false;
            }

            // Non-string values become null here and fail; surrounding spaces are trimmed, so "
            // C:\Temp " is checked as "C:\Temp".
            var path = value as string;
            if (string.IsNullOrWhiteSpace(path))
            {
                return false;
            }

            return FileNameSanitizer.PathExists(path.Trim());
        }
    }
}
