/*
 * The value must first pass the base required check. It must then be a non-blank string that,
 * after trimming, names a directory that FileNameSanitizer.DirectoryExists reports as existing.
 */
using System.Reflection;

namespace LorvaTia.ViewModel.Attributes
{
  [System.Reflection.Obfuscation]
  class PathExistDependAttribute : RequiredDependAttribute, IDependentValidation
  {
    public PathExistDependAttribute(string dependentProperty, object targetValue) :
      base(dependentProperty, targetValue)
    { }

    public override bool IsValid(object value)
    {
      if(!base.IsValid(value))
        return false;

      var path = value as string;
      if(string.IsNullOrWhiteSpace(path))
        return false;
      return FileNameSanitizer.DirectoryExists(path.Trim());
    }
  }
}
