/// <summary>
/// What a ButtonScriptManage button does when clicked.
/// </summary>
public enum SelectedFunction
{
    GoToScene,
    Reload,
    GoToSceneWithLoading,
    StartMenu,
    ShowLeaderBoard,
    PanelManage,
    ShowTutorial,
    ShowStageSelect,
    RemoveAds,
    OpenPrivacy
}
