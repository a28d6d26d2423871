using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Dynamic;
using System.Linq;
using System.Reflection;
using LorvaTia.ViewModel;

namespace TorbeRo.Shared.DynamicProxies
{
	/// <summary>
	/// An editable, validating view of an object for bindings: members are read and written through
	/// the proxy; between BeginEdit and EndEdit the changes stay in the proxy (CancelEdit drops them).
	/// Validate checks the object's DataAnnotations attributes against the proxy's values; a
	/// dependent attribute (IDependentValidation) gets the current value of the property it depends on.
	/// </summary>
	public class DataErrorInfoProxy : DynamicObject, INotifyPropertyChanged, IDataErrorInfo, IEditableObject
	{
		private readonly Dictionary<string, object> _editValues = new Dictionary<string, object>();
		protected readonly Dictionary<string, string> _validationResults = new Dictionary<string, string>();

		public DataErrorInfoProxy(object proxiedObject)
		{
			ProxiedObject = proxiedObject;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public object ProxiedObject { get; private set; }
		public bool IsEditing { get; private set; }
		public bool HasErrors { get { return _validationResults.Count > 0; } }
		public string Error { get { return string.Join(Environment.NewLine, _validationResults.Values); } }

		public string this[string columnName]
		{
			get
			{
				string error;
				return _validationResults.TryGetValue(columnName, out error) ? error : null;
			}
		}

		private PropertyInfo Property(string name)
		{
			return ProxiedObject.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
		}

		public void BeginEdit()
		{
			_editValues.Clear();
			IsEditing = true;
		}

		public void EndEdit()
		{
			foreach (var pair in _editValues)
				Property(pair.Key).SetValue(ProxiedObject, pair.Value, null);
			_editValues.Clear();
			IsEditing = false;
		}

		public void CancelEdit()
		{
			var names = _editValues.Keys.ToList();
			_editValues.Clear();
			IsEditing = false;
			foreach (var name in names)
				OnPropertyChanged(name);
		}

		public object GetMember(string name)
		{
			object value;
			if (_editValues.TryGetValue(name, out value))
				return value;
			var property = Property(name);
			return property == null ? null : property.GetValue(ProxiedObject, null);
		}

		public bool TryGetMember(string name, out object result)
		{
			result = GetMember(name);
			return Property(name) != null;
		}

		public bool TrySetMember(string name, object value)
		{
			var property = Property(name);
			if (property == null)
				return false;
			if (value != null && !property.PropertyType.IsInstanceOfType(value))
				value = TypeDescriptor.GetConverter(property.PropertyType).ConvertFrom(value);
			if (IsEditing)
				_editValues[name] = value;
			else
				property.SetValue(ProxiedObject, value, null);
			Validate();
			OnPropertyChanged(name);
			return true;
		}

		public override bool TryGetMember(GetMemberBinder binder, out object result)
		{
			return TryGetMember(binder.Name, out result);
		}

		public override bool TrySetMember(SetMemberBinder binder, object value)
		{
			return TrySetMember(binder.Name, value);
		}

		public override IEnumerable<string> GetDynamicMemberNames()
		{
			return ProxiedObject.GetType().GetProperties().Select(p => p.Name);
		}

		public virtual bool Validate()
		{
			_validationResults.Clear();
			foreach (var property in ProxiedObject.GetType().GetProperties())
			{
				var value = GetMember(property.Name);
				foreach (var attribute in property.GetCustomAttributes(typeof(ValidationAttribute), true).Cast<ValidationAttribute>())
				{
					var dependent = attribute as IDependentValidation;
					if (dependent != null)
						dependent.DependPropertyValue = GetMember(dependent.DependentProperty);
					var result = attribute.GetValidationResult(value, new ValidationContext(ProxiedObject, null, null) { MemberName = property.Name, DisplayName = property.Name });
					if (result != ValidationResult.Success)
					{
						AddValidationResult(property.Name, result.ErrorMessage);
						break;
					}
				}
			}
			OnPropertyChanged("Error");
			return !HasErrors;
		}

		protected void AddValidationResult(string propertyName, string message)
		{
			_validationResults[propertyName] = message;
			OnPropertyChanged("HasErrors");
		}

		protected void OnPropertyChanged(string propertyName)
		{
			var handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
