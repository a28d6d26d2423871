/*
 * Validation attribute that parses the value as an integer and fails only when parsing succeeds
 * and the number lies outside the inclusive RangeMin to RangeMax range.
 */
using System.ComponentModel.DataAnnotations;

internal class IntegerRangeAttribute : RequiredAttribute
{
  public int RangeMin { get; set; }
  public int RangeMax { get; set; }

  public IntegerRangeAttribute(int min, int max) 
  {
    this.RangeMax = max;
    this.RangeMin = min;
  }

  protected override ValidationResult IsValid(object value, ValidationContext validationContext)
  {
    int intValue;
    // Text that doesn't parse, including null, is accepted here. With min 1 and max 10, "11"
    // fails, "5" passes and "abc" passes.
    var result = int.TryParse((string) value, out intValue);
    if(result && (intValue < RangeMin || intValue > RangeMax))
    {
      return new ValidationResult(this.ErrorMessageString);
    }
    return ValidationResult.Success;
  }
}
