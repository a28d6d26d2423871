/*
 * Applies the required check to a value only while another setting matches a target. The validated
 * type must declare the named dependent property, and DependPropertyValue, which is assigned from
 * outside, is compared against TargetValue.
 */
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace LorvaTia.ViewModel.Attributes
{
  [System.Reflection.Obfuscation]
  class RequiredDependAttribute : RequiredAttribute, IDependentValidation
  {
    public string DependentProperty { get; set; }
    public object TargetValue { get; set; }
    /// <summary>
    /// Not filled in by reflection in this class, so it must be assigned before validation, because
    /// the comparison below dereferences it.
    /// </summary>
    public object DependPropertyValue { get; set; }
    public RequiredDependAttribute(string dependentProperty, object targetValue)
    {
      this.DependentProperty = dependentProperty;
      this.TargetValue = targetValue;

    }

    protected override ValidationResult IsValid(object value, ValidationContext validationContext)
    {
      var containerProperty = validationContext.ObjectType.GetProperty(DependentProperty);

      if(containerProperty != null)
      {
        if(TargetValue == null)
          return new ValidationResult("TargetValue doesn't set");

        // Case-insensitive text comparison, so a target of true matches a value of "True". When
        // the values differ, the value is accepted without any required check.
        if(DependPropertyValue.ToString().ToLower().Equals(TargetValue.ToString().ToLower()))
        {
          var result = base.IsValid(value, validationContext);
          if(result != null)
          {
            if (!string.IsNullOrWhiteSpace(result.ErrorMessage))
              return new ValidationResult(result.ErrorMessage);
          }
        }
      }
      else
      {
        // A dependent property name that the validated type lacks is reported as an error, using
        // the attribute's message formatted with that name.
        return new ValidationResult(this.FormatErrorMessage(this.DependentProperty));
      }
      return ValidationResult.Success;
    }
  }
}
