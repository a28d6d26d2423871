namespace LorvaTia.ViewModel
{
	/// <summary>
	/// A validation attribute that applies only while another property has a given value;
	/// DataErrorInfoProxy sets DependPropertyValue before it validates.
	/// </summary>
	public interface IDependentValidation
	{
		string DependentProperty { get; }
		object DependPropertyValue { get; set; }
	}
}
