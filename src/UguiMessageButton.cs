/// <summary>
/// The button that closed a UguiMessageBox; OK, Yes and Btn_Left are the confirm button too.
/// </summary>
public enum UguiMessageButton
{
	Ok,
	Canel,
	OK = Ok,
	Yes = Ok,
	Btn_Left = Ok
}

/// <summary>
/// The buttons a UguiMessageBox shows.
/// </summary>
public enum UguiMessageButtonStyle
{
	Ok,
	OkAndCanel
}
