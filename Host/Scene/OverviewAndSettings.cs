// Host: builds under GameViews the overview with its statistic prefab, the settings with their subview of graphics,
// camera, sound, text and analytics rows, the credits, and the screenshot view with its flash and F2 listener; each
// of the overview, settings and screenshot views sits beside the button that opens it, which stays up while the view
// hides. Also the "UI Camera - NonScreenshot" left out of screenshots, the reader that applies the kept settings at
// start, and the analytics component.
using GameViews.Credits;
using GameViews.Overview;
using GameViews.Screenshot;
using GameViews.Settings;
using GameViews.Settings.Impl;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    public static partial class SceneBuilder
    {
        /// <summary>
        /// The settings builder runs before the PlayerPrefsReader is created, because the reader
        /// needs the InvertCameraZoomToggle that the settings builder returns.
        /// </summary>
        static partial void BuildOverviewAndSettings(GameObject views)
        {
            PanelsUICamera(views, "UI Camera - NonScreenshot");
            OverviewOverviewView(views);
            // The invert-zoom row is kept here only so it can be handed to the reader below.
            InvertCameraZoomToggle invertZoom = OverviewSettingsView(views);
            OverviewCreditsView(views);
            OverviewScreenshotView(views);

            var reader = NewChild(views, "PlayerPrefsReader").AddComponent<PlayerPrefsReader>();
            // The invert-zoom row is the only settings row this builder hands to the reader.
            reader.invertCameraZoomToggle = invertZoom;

            var analytics = NewChild(views, "GoogleAnalytics");
            analytics.AddComponent<GoogleAnalytics>();
            // The version number is read from gameDataRoot, so its VersionNumber component must
            // already be there; if it isn't, GetComponent gives null and versionNumber stays null.
            analytics.AddComponent<GoogleAnalyticsHelper>().versionNumber = gameDataRoot.GetComponent<VersionNumber>();
        }

        /// <summary>OverviewView/{OverviewButton, OverviewView/OverviewViewCanvas/OverviewViewView/{Header, Footer/Stats, buttons}}.</summary>
        static void OverviewOverviewView(GameObject views)
        {
            var root = NewChild(views, "OverviewView");
            // The button sits at (600, 320) and is 60 by 60. The settings cog (y 250) and the
            // screenshot button (y 180) stand below it in steps of 70.
            var button = PanelsAnimated(root, "OverviewButton", 600, 320, 60, 60).AddComponent<OverviewButton>();
            NewButtonOn(button.gameObject, button.OnClicked);

            var view = NewChild(root, "OverviewView").AddComponent<OverviewView>();
            // The view keeps a reference to the button that opens it, which is built as its
            // sibling under the same root.
            view.overviewButton = button;
            var panel = PanelsAnimated(NewCanvas(view.gameObject, "OverviewViewCanvas"), "OverviewViewView", 0, 0, 900, 600);
            panel.AddComponent<CanvasGroup>();
            // The header is centred 200 up in the 900 by 600 panel. Its three lines sit at 50, 0
            // and -50 within it, so the middle line is the tallest (60).
            var header = NewRect(panel, "Header", 0, 200, 900, 150);
            PanelsText(header, "Around the world in", 0, 50, 900, 40);
            PanelsText(header, "In X Days", 0, 0, 900, 60);
            PanelsText(header, "And counting", 0, -50, 900, 40);
            // The Stats rect is 900 by 80, the same size as the OverviewStatistic prefab built
            // below.
            NewRect(NewRect(panel, "Footer", 0, -150, 900, 150), "Stats", 0, 0, 900, 80);
            // The three 200-wide buttons sit at x -250, 0 and 250 on y -260. They span -350..-150,
            // -100..100 and 150..350, which leaves 50 between each pair.
            view.cancelButton = NewButton(panel, "CancelButton", view.OnClickCancelButton, -250, -260, 200, 50).gameObject;
            view.shareButton = NewButton(panel, "ShareButton", view.OnClickShareButton, 0, -260, 200, 50).gameObject;
            view.continueButton = NewButton(panel, "ContinueButton", view.OnClickContinueButton, 250, -260, 200, 50).gameObject;
            // The Loading text takes the same rect as the share button (0, -260, 200 by 50).
            view.loading = PanelsText(panel, "Loading", 0, -260, 200, 50).gameObject;

            var statistic = NewUIPrefab("OverviewStatistic", 900, 80);
            statistic.AddComponent<Animator>();
            // The statistic prefab is clickable as a whole, and its Text fills all of its 900 by
            // 80.
            view.statisticPrefab = statistic.AddComponent<OverviewStatistic>();
            NewButtonOn(statistic, view.statisticPrefab.OnClicked);
            PanelsText(statistic, "Text", 0, 0, 900, 80);
        }

        /// <summary>SettingsView/{SettingsCog, SettingsView/Canvas/SettingsView/{…, SettingsSubview}}; gives the invert-zoom row.</summary>
        static InvertCameraZoomToggle OverviewSettingsView(GameObject views)
        {
            var root = NewChild(views, "SettingsView");
            // The cog is placed 70 below the overview button at the same x of 600.
            var cog = PanelsAnimated(root, "SettingsCog", 600, 250, 60, 60).AddComponent<SettingsCog>();
            NewButtonOn(cog.gameObject, cog.OnClicked);

            var view = NewChild(root, "SettingsView").AddComponent<SettingsView>();
            view.settingsCog = cog;
            var panel = PanelsAnimated(NewCanvas(view.gameObject, "Canvas"), "SettingsView", 0, 0, 1280, 720);
            // Clicks that reach the stretched Background call OnClickedBackground.
            NewButtonOn(NewStretch(panel, "Background"), view.OnClickedBackground);
            view.seedStringText = PanelsText(panel, "SeedStringText", 0, 300, 600, 50);
            view.gameVersionText = PanelsText(panel, "GameVersionText", 0, 260, 600, 30);
            view.lastSavedTime = PanelsText(panel, "LastSavedTimeText", 0, 230, 600, 30).gameObject.AddComponent<LastSavedTimeText>();
            // names and actions are parallel arrays: entry i of one pairs with entry i of the
            // other. The loop runs over names.Length, so a shorter actions array throws
            // IndexOutOfRangeException.
            string[] names = { "CloseButton", "SettingsButton", "CreditsButton", "RestartButton", "ExitButton", "SendFeedbackButton", "PostersAndMoreButton" };
            UnityAction[] actions = { view.OnClickedClose, view.OnClickedSettingsButton, view.OnClickedCredits, view.OnClickedRestartGame, view.OnClickedExit, view.OnClickedSendFeedback, view.OnClickedPostersAndMore };
            for (int i = 0; i < names.Length; i++)
                NewButton(panel, names[i], actions[i], 0, 160 - 55 * i, 300, 45);

            var subviewObject = NewRect(panel, "SettingsSubview", 0, 0, 800, 640);
            // Alpha 0 makes the subview start invisible over the main settings buttons.
            subviewObject.AddComponent<CanvasGroup>().alpha = 0f;
            view.settingsSubview = subviewObject.AddComponent<SettingsSubview>();
            // The subview's close button sits at (370, 290), near the top-right corner of the 800
            // by 640 subview, whose half-extents are 400 and 320.
            NewButton(subviewObject, "CloseButton", view.settingsSubview.OnCloseClicked, 370, 290, 50, 50);
            var contents = NewRect(NewRect(subviewObject, "ScrollContents", 0, -20, 800, 580), "Contents", 0, 0, 800, 580);
            // The VerticalLayoutGroup places the rows in child order, which is why each row below
            // is given position (0, 0).
            contents.AddComponent<VerticalLayoutGroup>();

            var fullScreen = NewRect(contents, "FullScreen", 0, 0, 800, 60).AddComponent<FullScreenToggle>();
            OverviewToggle(fullScreen.gameObject, fullScreen.OnFullScreenToggleClicked);
            var resolution = NewRect(contents, "Resolution", 0, 0, 800, 60).AddComponent<ScreenResolutionSelect>();
            // The resolution selector is given the full-screen toggle it works with.
            resolution.fullScreenToggle = fullScreen;
            OverviewArrows(resolution.gameObject, resolution.OnLeftArrowClicked, resolution.OnRightArrowClicked);
            var vSync = NewRect(contents, "VSync", 0, 0, 800, 60).AddComponent<VSyncSettingSelect>();
            OverviewArrows(vSync.gameObject, vSync.OnClickLeftArrow, vSync.OnClickRightArrow);
            var apply = NewRect(contents, "ApplyButton", 0, 0, 300, 50).AddComponent<ApplyGraphicsChanges>();
            NewButtonOn(apply.gameObject, apply.OnApplySettingsClicked);
            // Only the full-screen, resolution and vsync rows are listed for the apply button.
            // Each is wrapped in a container through its Result.
            apply.graphicsSettings = new[]
            {
                new IApplyableGraphicsSettingsContainer { Result = fullScreen },
                new IApplyableGraphicsSettingsContainer { Result = resolution },
                new IApplyableGraphicsSettingsContainer { Result = vSync },
            };

            var invertZoom = NewRect(contents, "InvertCameraZoom", 0, 0, 800, 60).AddComponent<InvertCameraZoomToggle>();
            OverviewToggle(invertZoom.gameObject, invertZoom.OnInvertCameraZoomToggleClicked);
            var scroll = NewRect(contents, "ScrollSensitivity", 0, 0, 800, 60).AddComponent<ScrollSensitivitySlider>();
            PanelsText(scroll.gameObject, "ValueText", 350, 0, 80, 40);
            // Scroll sensitivity ranges from 0.1 to 5, volume from 0 to 1, and text speed from
            // 0.25 to 4.
            OverviewSlider(scroll.gameObject, 0.1f, 5f, scroll.OnSliderValueChanged);
            var volume = NewRect(contents, "Volume", 0, 0, 800, 60).AddComponent<VolumeSlider>();
            OverviewSlider(volume.gameObject, 0f, 1f, volume.OnSliderChanged);
            var textSpeed = NewRect(contents, "TextSpeed", 0, 0, 800, 60).AddComponent<TextSpeedSlider>();
            OverviewSlider(textSpeed.gameObject, 0.25f, 4f, textSpeed.OnSliderChanged);
            var analytics = NewRect(contents, "Analytics", 0, 0, 800, 60).AddComponent<GoogleAnalyticsToggle>();
            OverviewToggle(analytics.gameObject, analytics.OnToggleClicked);
            return invertZoom;
        }

        /// <summary>A row's "Toggle", which calls the row's handler when it changes.</summary>
        static void OverviewToggle(GameObject row, UnityAction onChanged)
        {
            // The toggle's new bool is dropped, because the row's handler takes no argument.
            PanelsImage(row, "Toggle", 300, 0, 40, 40).gameObject.AddComponent<Toggle>().onValueChanged.AddListener(on => onChanged());
        }

        /// <summary>A row's "Slider" over [min, max], which calls the row's handler when it changes.</summary>
        static void OverviewSlider(GameObject row, float min, float max, UnityAction onChanged)
        {
            var slider = NewRect(row, "Slider", 100, 0, 400, 30).AddComponent<Slider>();
            slider.minValue = min;
            slider.maxValue = max;
            // As with the toggle, the slider's float is dropped before the row's handler is
            // called.
            slider.onValueChanged.AddListener(value => onChanged());
        }

        /// <summary>A selector row: "Text" between "LeftArrowButton" and "RightArrowButton".</summary>
        static void OverviewArrows(GameObject row, UnityAction onLeft, UnityAction onRight)
        {
            // The text spans -200..200. The 50-wide arrows at ±250 span 225..275 on each side,
            // which leaves a gap of 25.
            PanelsText(row, "Text", 0, 0, 400, 50);
            NewButton(row, "LeftArrowButton", onLeft, -250, 0, 50, 50);
            NewButton(row, "RightArrowButton", onRight, 250, 0, 50, 50);
        }

        /// <summary>CreditsView/Canvas/CreditsView/{ScrollView/Content, CloseButton}.</summary>
        static void OverviewCreditsView(GameObject views)
        {
            var root = NewChild(views, "CreditsView");
            var view = root.AddComponent<CreditsView>();
            var panel = PanelsAnimated(NewCanvas(root, "Canvas"), "CreditsView", 0, 0, 800, 660);
            var scrollView = NewRect(panel, "ScrollView", 0, 0, 800, 560);
            view.scrollRect = scrollView.AddComponent<ScrollRect>();
            // Content is 2000 tall against a 560-tall ScrollRect, so most of it lies outside the
            // view.
            var content = NewRect(scrollView, "Content", 0, 0, 800, 2000);
            view.scrollRect.content = content.GetComponent<RectTransform>();
            // The CREDITS heading is at y 900 and spans 850..950, near the top edge (1000) of the
            // 2000-tall content.
            PanelsText(content, "Text", 0, 900, 800, 100).text = "CREDITS";
            view.autoScroll = scrollView.AddComponent<LayoutAutoScroll>();
            // The velocity points up at 60, but both scrolling flags are set false, so the
            // auto-scroll starts with neither axis scrolling.
            view.autoScroll.scrollVelocity = new Vector2(0f, 60f);
            view.autoScroll._scrollingX = false;
            view.autoScroll._scrollingY = false;
            var close = NewRect(panel, "CloseButton", 370, 300, 50, 50);
            // The CanvasGroup sits on the close button alone, separate from the rest of the panel.
            view.closeButtonCanvasGroup = close.AddComponent<CanvasGroup>();
            NewButtonOn(close, view.ClickCloseButton);
        }

        /// <summary>ScreenshotView/{ScreenshotButton, FlashCanvas/Flash, ScreenshotView/ScreenshotViewCanvas/ScreenshotView/{…}}.</summary>
        static void OverviewScreenshotView(GameObject views)
        {
            var root = NewChild(views, "ScreenshotView");
            root.AddComponent<ScreenshotShortcutListener>();
            var button = PanelsAnimated(root, "ScreenshotButton", 600, 180, 60, 60).AddComponent<ScreenshotButton>();
            NewButtonOn(button.gameObject, button.OnClicked);
            // The flash is stretched over its own canvas, outside the screenshot panel.
            var flash = NewStretch(NewCanvas(root, "FlashCanvas"), "Flash").AddComponent<ScreenshotCameraFlash>();
            flash.image = flash.gameObject.AddComponent<Image>();
            flash.image.color = Color.clear;
            // The flash image is clear and not a raycast target, so it never takes clicks meant
            // for the UI beneath it.
            flash.image.raycastTarget = false;
            // The curve keys are (0, 0), (0.05, 1) and (0.4, 0): it rises quickly to 1 and falls
            // back more slowly.
            flash.flashCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.05f, 1f), new Keyframe(0.4f, 0f));

            var view = NewChild(root, "ScreenshotView").AddComponent<ScreenshotView>();
            view.screenshotButton = button;
            view.flash = flash;
            var panel = PanelsAnimated(NewCanvas(view.gameObject, "ScreenshotViewCanvas"), "ScreenshotView", 0, 0, 1000, 660);
            var container = NewRect(panel, "ImageContainer", 0, 30, 900, 540);
            // The container and the frame inside it are both 900 by 540, and the Image is
            // stretched over the frame.
            view.screenshotImageContainer = container.GetComponent<RectTransform>();
            var frame = NewRect(container, "ImageFrame", 0, 0, 900, 540);
            view.screenshotImageFrame = frame.GetComponent<RectTransform>();
            view.screenshotImage = NewStretch(frame, "Image").AddComponent<Image>();
            view.pathText = PanelsText(panel, "PathText", 0, -270, 900, 30);
            view.folderPathButton = NewRect(panel, "OpenFolderButton", 0, -305, 300, 40).AddComponent<OpenFolderPath>();
            NewButtonOn(view.folderPathButton.gameObject, view.folderPathButton.OpenPath);
            // The close button at (470, 300) is near the top-right of the 1000 by 660 panel, whose
            // edges are at 500 and 330.
            NewButton(panel, "CloseButton", view.PressCloseButton, 470, 300, 50, 50);
        }
    }
}
