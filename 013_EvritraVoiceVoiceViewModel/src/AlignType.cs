namespace Evritra.Voice.VoiceViewModel
{
	/// <summary>
	/// 控件对齐方式
	/// </summary>
	public enum AlignType
	{
		/// <summary>
		/// Explicit values keep Left and Right fixed if members are reordered or added.
		/// </summary>
		Left =0,

		Right =1
	}
}
