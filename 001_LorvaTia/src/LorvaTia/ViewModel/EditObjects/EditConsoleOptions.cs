/*
 * Wraps an edited console options object and adds a check, on top of the base proxy's validation,
 * that the max items text holds a positive whole number.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using GalroLio.CorpServices;
using LorvaTia.Properties;
using TorbeRo.Shared.DynamicProxies;

namespace LorvaTia.ViewModel.EditObjects
{
    [Obfuscation()]
    public class EditConsoleOptions : DataErrorInfoProxy
    {
        public EditConsoleOptions(object proxiedObject):base(proxiedObject)
        {
        }

        public override bool Validate()
        {
            var res = base.Validate();

            // Drops any earlier result for this field, so a fixed value does not keep a stale
            // error across repeated validations.
            if (_validationResults.ContainsKey("MaxItemsStringValue"))
            {
                _validationResults.Remove("MaxItemsStringValue");
            }

            var maxItemsStringValue = GetMember("MaxItemsStringValue");
            var maxItemsValue = 0;
            // A failed parse leaves 0, so text such as "abc", empty text, "0" or "-5" all add the
            // error.
            Int32.TryParse((string) maxItemsStringValue, out maxItemsValue);
            if(maxItemsValue <= 0)
                AddValidationResult("MaxItemsStringValue", Resources.strMaxItemsMustBeSpecified);

            return res;
        }
    }
}
