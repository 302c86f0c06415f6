namespace ENUM
{
	/// <summary>
	/// Pop-ups; each is the prefab "Popup_" + its name. None means no pop-up.
	/// </summary>
	public enum PopPanelType
	{
		None,
		Chat,
		CommonObtain,
		EnterStageConfirm,
		ChoiceEventStage,
		Relationship,
		BuyGold,
		BuyAp,
		NewFirstPurchase,
		BigBanner,
		VIPTips,
		CaveBuffList,
		CaveBuffSelect,
		CaveDrop,
		CaveFinish,
		CommonInfo,
		GachaInfo,
		GetNewUnit,
		Options,
		Setting,
		ChangeName,
		NewSelectUnit,
		PlayerInfo,
		SelectUnit,
		RecoverStamina,
		RelationshipHigherGradeUp,
		UniversalExchange,
		UniversalFragment,
		ExchangeConfirm,
		News,
		ChoiceServer
	}
}
