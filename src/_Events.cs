using System;

namespace DrameTec.Editor
{
	
	/// <summary>
	/// Represents the method that will handle the <see cref="Editor.ClickSubmit"/> event 
	/// </summary>
	public delegate void ClickSubmitEventHandler(object sender, EventArgs e);
	
	/// <summary>
	/// Represents the method that will handle the <see cref="Editor.ClickCancel"/> event 
	/// </summary>
	public delegate void ClickCancelEventHandler(object sender, EventArgs e);
	
	
	/// <summary>
	/// Represents the method that will handle the <see cref="Editor.ContentChanged"/> event 
	/// </summary>
	public delegate void ContentChangedEventHandler(object sender, EventArgs e);

}
