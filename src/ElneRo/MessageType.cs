namespace ElneRo
{
	/// <summary>
	/// What the buttons of PanelManager.ShowCommonMessage do: Confirm closes; RestartGame and
	/// BackToTitle go back to the logo scene; Update opens the store page; RetryApi re-sends the
	/// failed request; ExitGame quits; BackPanel goes back one panel.
	/// </summary>
	public enum MessageType
	{
		Confirm,
		RestartGame,
		Update,
		RetryApi,
		ExitGame,
		BackPanel,
		BackToTitle,
	}
}
