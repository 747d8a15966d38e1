/*
 * A reference from one property of the LoRa device model, which can be navigated to and cleared.
 */
using System.Reflection;
using Jalmenex.ProgrammableRelay;
using Jalmenex.InterfaceLora.Properties;

namespace Jalmenex.InterfaceLora.Domain;

internal sealed class VariableReferenceFromDevice : BaseVariableReferenceFromProperty {
	private readonly LoraDeviceModel _deviceModel;

	public VariableReferenceFromDevice(LoraDeviceModel deviceModel, string propertyName)
		: base(propertyName, ReferenceToDocumentType.Interface, ReferenceAction.NavigateAndClear) {
		_deviceModel = deviceModel;
	}

	public override void ClearReference() {
		// The property is found by name on the device's runtime type, public or not; if no such
		// property exists, clearing does nothing.
		PropertyInfo? propertyInfo = _deviceModel.GetType().GetProperty(PropertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		propertyInfo?.SetValue(_deviceModel, null);
	}

	public override string GetPath() {
		return string.Format(Resources.InterfacePath, Resources.InterfaceType, Resources.Parameters);
	}

	public override bool EqualsTarget(object target) {
		// Reference comparison: only the same device model instance matches.
		return _deviceModel == target;
	}
}
