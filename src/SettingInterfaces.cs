/*
 * Three setting editors that are identical except for the type of SettingPropertyValue: string,
 * DateTime or double. Each is also an IEditableObject.
 */
using System;

public interface ISettingText : ISettingEditable2, System.ComponentModel.IEditableObject {
	string SettingPropertyValue {
		get;
		set;
	}
}

public interface ISettingDateTime : ISettingEditable2, System.ComponentModel.IEditableObject {
	DateTime SettingPropertyValue {
		get;
		set;
	}
}

public interface ISettingDouble : ISettingEditable2, System.ComponentModel.IEditableObject {
	double SettingPropertyValue {
		get;
		set;
	}
}
