/*
 * Drives the Main scene through the shared Play helpers and checks the menu buttons, the mode and
 * stage picker, and the tutorial pages by reading object positions, animator triggers and texts.
 * Each test first calls ToMain, then issues player commands through Do and reads state back with
 * Obj and Get. The two local helpers read a button's label and feed one press-and-release swipe
 * straight to a SwipeNew method, one frame at a time. Many assertions depend on the steps before
 * them: the picker's wrap checks follow the exact order of swipes, and the tutorial's caption
 * checks follow the image it has paged to.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Play
{
    /// <summary>
    /// Reads a button's label from the UI Text on its first child. The picker's stage buttons are
    /// read this way to get their stage names.
    /// </summary>
    static string Text(string button)
    {
        return Obj(button).transform.GetChild(0).GetComponent<Text>().text;
    }

    /// <summary>
    /// Calls swipeNew once in the frame of the press at the origin and once in the frame of the
    /// release at to. The drag is therefore just to: (0, 200, 0) is upward and (200, 10, 0) mostly
    /// sideways.
    /// </summary>
    static void SwipeNew(System.Action swipeNew, Vector3 to)
    {
        // The Update swipes are held off, so only SwipeNew reads this swipe.
        SceneManage.Instance.canSwipe = false;
        Input.PressMouse(Vector3.zero);
        swipeNew();
        Engine.RunFrame();
        Input.ReleaseMouse(to);
        swipeNew();
        Engine.RunFrame();
    }

    [Fact]
    public void MenuButtonsDoWhatTheirFunctionSays()
    {
        ToMain();
        Do("click StartButton");
        // Start fires the single Start trigger on the menu panel and hides the start button
        // itself.
        Assert.Equal("Start", Get<Animator>("MenuPanel").triggers.Single());
        Assert.Equal(Vector3.zero, Obj("MenuPanel").transform.localPosition);
        Assert.False(Obj("StartButton").activeSelf);

        // The menu panel shows and hides with its two triggers; the button rests 0.5 s between.
        Do("click MenuButton");
        Assert.Equal(Vector3.zero, Obj("MenuList").transform.localPosition);
        Assert.Equal("ShowMenu", Get<Animator>("MenuList").triggers.Last());
        Assert.Equal("Pressed", Get<Animator>("MenuButton").triggers.Last());
        // Right after a press the button is not interactable. Without the wait below, the second
        // click would land on a disabled button and HideMenu would not fire.
        Assert.False(Get<Button>("MenuButton").interactable);
        Do("wait 0.5");
        Assert.True(Get<Button>("MenuButton").interactable);
        Do("click MenuButton");
        Assert.Equal("HideMenu", Get<Animator>("MenuList").triggers.Last());
        // Hiding parks the list off screen at (1000, 1000) instead of deactivating it, so this and
        // later checks test the position.
        Assert.Equal(new Vector3(1000, 1000, 0), Obj("MenuList").transform.localPosition);

        // Toggle, and the linked menu button reset.
        Do("click SoundButton");
        Assert.False(Obj("SoundOnIcon").activeSelf);
        Do("click SoundButton");
        Assert.True(Obj("SoundOnIcon").activeSelf);
        // The wait makes the menu button clickable again; the list is then opened and closed from
        // its own close button.
        Do("wait 0.5", "click MenuButton", "click CloseMenuButton");
        // Closing from inside the list also clears the menu button's isShowMenu and leaves
        // canSwipe false.
        Assert.False(Get<ButtonScriptManage>("MenuButton").isShowMenu);
        Assert.Equal(new Vector3(1000, 1000, 0), Obj("MenuList").transform.localPosition);
        Assert.False(SceneManage.Instance.canSwipe);

        Do("click PrivacyButton");
        // The privacy button opens its page through Application, and the test reads back the last
        // URL opened.
        Assert.Equal("https://studio.example/grill-war-privacy-policy", Application.LastOpenedURL);
        // Nobody signed in: the leaderboard stays away.
        Do("click LeaderBoardButton");
        // With no account signed in the panel stays at (0, 2000). OnlineTests covers the signed-in
        // case, where it moves to the origin.
        Assert.Equal(new Vector3(0, 2000, 0), Obj("LeaderBoardPanel").transform.localPosition);
        Do("click HomeButton", "wait 0.1");
        Assert.True(Obj("StartButton").activeSelf);
    }

    [Fact]
    public void IntParseFastKeepsOnlyTheDigits()
    {
        // Non-digit characters are skipped, so "a1-2" gives 12 with the minus dropped rather than
        // read as a sign; an empty string gives 0.
        Assert.Equal(12, ButtonScriptManage.IntParseFast("a1-2"));
        Assert.Equal(0, ButtonScriptManage.IntParseFast(""));
    }

    [Fact]
    public void ThePickerShowsTheModesStagesAndSwipesWrapBothWays()
    {
        ToMain();
        Do("click ModeButton0");
        // Mode 0's stages sit shifted by one: button 1 holds the selected stage 0, button 0 the
        // wrapped previous stage (Stage 3) and button 2 the next (Stage 2).
        Assert.Equal(new[] { "Stage 3", "Stage 1", "Stage 2" }, new[] { Text("StageButton0"), Text("StageButton1"), Text("StageButton2") });
        // Each button's second child is shown on the two neighbour buttons and hidden on the
        // middle one.
        Assert.Equal(new[] { true, false, true }, Enumerable.Range(0, 3).Select(i => Obj("StageButton" + i).transform.GetChild(1).gameObject.activeSelf));
        Assert.Equal("0", Get<ButtonScriptManage>("StageButton1").passValueID);
        ModeSelectControl picker = ModeSelectControl.Instance;

        // Swipes wait 0.2 s after the picker opens.
        Do("swipe up");
        // This first swipe falls inside the delay after opening, so stageID stays 0.
        Assert.Equal(0, picker.stageID);
        Do("wait 0.2", "swipe up");
        Assert.Equal(1, picker.stageID);
        // Up advances the stage and fires the Down trigger of animation slot 0; the stage after
        // the new one, Stage 3, is written onto button 3.
        Assert.Equal("isChangeStateDown0", picker.stageSelectAnim.triggers.Last());
        Assert.Equal("Stage 3", Text("StageButton3"));
        Do("swipe down");
        Assert.Equal("isChangeStateUp0", picker.stageSelectAnim.triggers.Last());
        Assert.Equal("Stage 3", Text("StageButton0"));
        Do("swipe down");
        // Down from stage 0 wraps to the last stage, 2, moves to animation slot 4 and writes Stage
        // 2 onto button 4.
        Assert.Equal(2, picker.stageID);
        Assert.Equal(4, picker.animID);
        Assert.Equal("isChangeStateUp4", picker.stageSelectAnim.triggers.Last());
        Assert.Equal("Stage 2", Text("StageButton4"));
        Do("swipe up");
        // Up from stage 2 wraps back to stage 0 and slot 0.
        Assert.Equal(0, picker.stageID);
        Assert.Equal(0, picker.animID);
        Assert.Equal("Stage 2", Text("StageButton2"));
        // A mostly sideways drag is no swipe up.
        Input.PressMouse(Vector3.zero);
        Engine.RunFrame();
        Input.ReleaseMouse(new Vector3(200, 20, 0));
        Engine.RunFrame();
        // The drag of (200, 20) is mostly horizontal, so it counts as neither up nor down.
        Assert.Equal(0, picker.stageID);

        // SwipeNew reads the same swipes through SwipeController.
        SwipeNew(picker.SwipeNew, new Vector3(0, 200, 0));
        Assert.Equal(1, picker.stageID);
        // (0, 200) stepped up to stage 1; (10, -200) steps back down to 0 despite its small
        // sideways part; (200, 10) is sideways and leaves 0.
        SwipeNew(picker.SwipeNew, new Vector3(10, -200, 0));
        Assert.Equal(0, picker.stageID);
        SwipeNew(picker.SwipeNew, new Vector3(200, 10, 0));
        Assert.Equal(0, picker.stageID);

        // A mode of one stage shows it on the three buttons.
        Database.Instance.gameModeResourcesList[1].gameStageResourcesList.RemoveRange(1, 2);
        // With stages 1 and 2 of mode 1 removed, only one stage is left, so its previous and next
        // stage are itself.
        picker.GetModeID(1);
        Assert.Equal(new[] { "Free 1", "Free 1", "Free 1" }, new[] { Text("StageButton0"), Text("StageButton1"), Text("StageButton2") });
    }

    [Fact]
    public void TutorialsPageLeftAndRightWithinTheirImagesAndATapTogglesTheCaption()
    {
        ToMain();
        // Tutorials are reached through the menu list: menu, tutorials list, then tutorial 1.
        Do("click MenuButton", "click TutorialsButton", "click TutorialButton1");
        TutorialControl tutorial = TutorialControl.Instance;
        Assert.Equal(Vector3.zero, Obj("TutorialPanel").transform.localPosition);
        Assert.Equal("Tutorial1_0", tutorial.tutorialImage.sprite.name);
        // The 0.2 s wait clears the delay after opening. A left swipe pages forward and moves the
        // caption panel in with that image's text.
        Do("wait 0.2", "swipe left");
        Assert.Equal("Tutorial1_1", tutorial.tutorialImage.sprite.name);
        Assert.Equal(Vector3.zero, Obj("CaptionPanel").transform.localPosition);
        Assert.Equal("A happy customer gives more points.", Get<TextMeshProUGUI>("CaptionText").text);
        Do("swipe left");
        // A left swipe on image 1 does not page further, and two right swipes stop at image 0.
        Assert.Equal(1, tutorial.currentImageID);
        Do("swipe right", "swipe right");
        Assert.Equal(0, tutorial.currentImageID);
        Assert.Equal("Tutorial1_0", tutorial.tutorialImage.sprite.name);
        Assert.Equal("Each customer likes one food and dislikes another.", Get<TextMeshProUGUI>("CaptionText").text);
        // A tap is a swipe with no movement; it toggles the caption text off and back on.
        Do("swipe tap");
        Assert.False(Obj("CaptionText").activeSelf);
        Do("swipe tap");
        Assert.True(Obj("CaptionText").activeSelf);
        // Another tutorial opened over the caption shows its own.
        Do("click TutorialButton2");
        Assert.Equal("Flies spoil the food they sit on.", Get<TextMeshProUGUI>("CaptionText").text);

        // Tutorial 0's first image shows the button text panel and no caption.
        Do("click TutorialButton0", "wait 0.3");
        Assert.Equal(Vector3.zero, Obj("ButtonTextPanel").transform.localPosition);
        // Meanwhile the caption panel is parked at (-750, -750).
        Assert.Equal(new Vector3(-750, -750, 0), Obj("CaptionPanel").transform.localPosition);
        SwipeNew(tutorial.SwipeNew, new Vector3(-200, 0, 0));
        Assert.Equal("Tutorial0_1", tutorial.tutorialImage.sprite.name);
        // Paging to image 1 moves the button text panel away, and paging back restores it. A
        // further right swipe on image 0 stays there.
        Assert.NotEqual(Vector3.zero, Obj("ButtonTextPanel").transform.localPosition);
        SwipeNew(tutorial.SwipeNew, new Vector3(200, 0, 0));
        Assert.Equal(Vector3.zero, Obj("ButtonTextPanel").transform.localPosition);
        SwipeNew(tutorial.SwipeNew, new Vector3(200, 0, 0));
        Assert.Equal(0, tutorial.currentImageID);
        // A zero-length drag through SwipeNew counts as a tap and hides the caption.
        SwipeNew(tutorial.SwipeNew, Vector3.zero);
        Assert.False(Obj("CaptionText").activeSelf);
    }
}
