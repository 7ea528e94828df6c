/// <summary>
/// The application's names: the screens and popups (each shown from the view of the same name
/// under SCREEN_PATH / POPUP_PATH), the Messenger messages and the scene that holds the menus.
/// </summary>
public class ApplicationConfig
{
	#region SCREENS
	public enum SCREEN
	{
		MainMenuScreen,
		SectionScreen,
		LevelScreen,
		CharacterScreen,
		UnlockAwardScreen,
		HelpScreen,
		OptionScreen,
		CollectionScreen,
		ChallengeMarbleSelectionScreen,
		ChallengeMarbleScreen,
		CreditScreen,
		ShopScreen
	}

	public const string SCREEN_PATH = "Screens/";

	/// <summary>
	/// The scene the menus are shown in; a screen asked for from inside a level loads it first.
	/// </summary>
	public const string MENU_LEVEL = "Menu";
	#endregion

	#region POPUPS
	public enum POPUP
	{
		ReusablePopup,
		ConfirmationPopup,
		OptionsPopup,
		PausePopup,
		HelpPopup,
		MarbleZoomPopup,
		EndLevelPopup,
		ShopSuccessPopup,
		ShopFailPopup,
		ShopCancelPopup,
		HowToPopupPachinko,
		DailyAwardPopupPachinko,
		PausePopupPachinko,
		ResultPopupPachinko
	}

	public const string POPUP_PATH = "Popups/";
	#endregion

	#region MESSAGES
	/// <summary>
	/// Messenger events, broadcast under their ToString() name.
	/// </summary>
	public enum MESSAGE
	{
		ChangeScreen,
		UnlockScreen
	}
	#endregion

	#region MANAGERS
	/// <summary>
	/// The view of the purchase manager, which holds its store settings (SKU lists, billing key).
	/// </summary>
	public const string PURCHASE_MANAGER_PATH = "Managers/PurchaseManager";

	/// <summary>
	/// The view of the loading screen shown while a level loads.
	/// </summary>
	public const string LOADING_SCREEN_PATH = "Screens/LoadingScreen";
	#endregion
}
