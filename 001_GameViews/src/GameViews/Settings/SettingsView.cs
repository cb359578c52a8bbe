/*
 * Runs the in-game settings menu, which a base class shows and hides through an Animator found in
 * Awake. While the menu is shown, the game clock is paused on the ExternalPause layer, and the
 * menu closes itself when the globe camera is used. Buttons open the settings subview, the credits
 * and a store page. Restart and exit ask for confirmation and fade out before acting. A feedback
 * flow can upload the latest save to Parse before opening a prefilled email. The back key closes
 * the subview first, then the view.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using U3D.Threading;
using U3D.Threading.Tasks;

using Game;
using GameData;

using UnityEngine;
using UnityEngine.UI;


using Parse;

using FullScreenQuestionView = GameViews.FullScreenQuestion.IFullScreenQuestionView;
using GameViews.Settings.Impl;

// Purpose: A view with a number of setting-related comforts such as close and restart.

namespace GameViews.Settings
{
    public class SettingsView : ShowHideViewUsingAnimatorBase, IShowHideView, ISettingsView
    {
        public LastSavedTimeText lastSavedTime;
        public Text seedStringText;
        public Text gameVersionText;
        public SettingsCog settingsCog;
        public SettingsSubview settingsSubview;

        /// <summary>
        /// Tracks the listeners added in Awake so that OnDestroy can remove them all at once.
        /// </summary>
        private DynamicEventHelper _eventHelper = new DynamicEventHelper();

        private string seedStringInfoString
        {
            // Read once in Awake, so the seed shown is the one current when the view wakes.
            get { return "This playthrough's seed:\n" + GameData.Static.random.currentSeedString; }
        }

        /// <summary>
        /// These accessors read the global Static holders on every use, so they reflect the game
        /// and views present at that moment.
        /// </summary>
        private static IMutableClock clock { get { return GameData.Static.clock; } }

        private static FullScreenQuestionView fullScreenQuestionView
        {
            get { return Static.fullScreenQuestionView; }
        }

        private static Credits.ICreditsView creditsView { get { return Static.creditsView; } }
        private static IShowHideView fadeOutView { get { return Static.fadeOutView; } }

        private static IGame game { get { return GameData.Static.game; } }

        /// <summary>
        /// Null when there is no game.
        /// </summary>
        private static GameController gameController { get { return game != null ? game.gameController : null; } }

        private static IVersionNumber appVersionNumber { get { return GameData.Static.appVersionNumber; } }

        #region ISettingsView

        public bool showSettingsCog
        {
            get { return settingsCog.isShown; }
            set { settingsCog.isShown = value; }
        }

        public void PressEnterKey()
        {
        }

        /// <summary>
        /// The first press of Back closes the settings subview if it is open; only a later press
        /// hides the whole view.
        /// </summary>
        public void PressBackKey()
        {
            if (game != null)
            {
                game.gameAudio.sfxController.PlayUIClickSFX();
            }

            if (settingsSubview.isShown)
            {
                settingsSubview.Hide();
            }
            else
            {
                Hide();
            }
        }

        #endregion

        #region UI Interface

        protected override void OnFullyHiddenEnd()
        {
            base.OnFullyHiddenEnd();
            lastSavedTime.Refresh();
        }

        protected override void OnFullyHiddenBegin()
        {
            base.OnFullyHiddenBegin();
            // Closing the subview as hiding begins also discards its pending graphics changes,
            // through SettingsSubview.Hide.
            settingsSubview.Hide();
        }

        // Called by UI
        public void OnClickedBackground()
        {
            Utils.Log("SettingsView: Closing as player clicked background.");

            if (game != null)
            {
                game.gameAudio.sfxController.PlayUIClickSFX();
            }

            // Closing goes through GameController.HideSettingsView instead of calling Hide
            // directly.
            gameController.HideSettingsView();
        }

        // Called by UI
        public void OnClickedClose()
        {
            Utils.Log("SettingsView: Close button clicked.");

            if (game != null)
            {
                game.gameAudio.sfxController.PlayUIClickSFX();
            }

            gameController.HideSettingsView();
        }

        // Called by UI
        public void OnClickedCredits()
        {
            Utils.Log("SettingsView: CREDITS button clicked");

            if (game != null)
			{
				game.gameAudio.sfxController.PlayUIClickSFX();
			}

            // The credits open over the settings view without closing it.
            creditsView.isShown = true;
        }

        // Called by UI
        public void OnClickedRestartGame()
        {
            Utils.Log("SettingsView: RESTART button clicked");

            if (game != null)
			{
				game.gameAudio.sfxController.PlayUIClickSFX();
			}

            FullScreenQuestion.QuestionData data;
            data = new FullScreenQuestion.QuestionData();
            data.titleText = "Restart Game?";
            data.contentText = "Are you sure you want to abandon this trip around the world? You will return to London and lose all progress.";
            data.possibleResponses = new List<FullScreenQuestion.PossibleResponseData>()
            {
                new FullScreenQuestion.PossibleResponseData("Restart", () =>
                {
                    // The Restart choice hides this view and the question. It then hands the
                    // restart to fadeOutView.ShowAndThenDoAction, so the restart runs after the
                    // fade-out.
                    Hide();

                    Utils.Log("SettingsView: RESTARTING GAME!");
                    fullScreenQuestionView.isShown = false;

                    fadeOutView.ShowAndThenDoAction(() =>
                    {
                        if (game != null)
                        {
                            game.gameAudio.sfxController.PlayUIClickSFX();
                            game.Restart();
                        } else {
                            Utils.Log("SettingsView: Cannot restart as no game object present.");
                            // Without a game, the fade-out is taken down again so the screen is
                            // not left covered.
                            fadeOutView.isShown = false;
                        }
                    });
                }),
                new FullScreenQuestion.PossibleResponseData("Cancel", () =>
                {
                    // Cancel only closes the question; the settings view stays open.
                    fullScreenQuestionView.isShown = false;

                    if (game != null)
                    {
                        game.gameAudio.sfxController.PlayUIClickSFX();
                    }
                })
            };

            fullScreenQuestionView.ShowWithQuestion(data);
        }

        // Called by UI
        public void OnClickedExit()
        {
            Utils.Log("SettingsView: EXIT button clicked");

            if (game != null)
            {
                game.gameAudio.sfxController.PlayUIClickSFX();
            }

            FullScreenQuestion.QuestionData data;
            data = new FullScreenQuestion.QuestionData();
            data.titleText = "Exit Game?";
            data.contentText = "Are you sure you want to exit the game?";
            data.possibleResponses = new List<FullScreenQuestion.PossibleResponseData>()
            {
                new FullScreenQuestion.PossibleResponseData("Yes", () =>
                {
                    // Exit mirrors Restart, except that the click sound plays before the fade-out
                    // and game.Exit runs after it.
                    Hide();

                    fullScreenQuestionView.isShown = false;

                    if (game != null)
                    {
                        game.gameAudio.sfxController.PlayUIClickSFX();
                    }
                    
                    Utils.Log("SettingsView: EXITING GAME!");

                    fadeOutView.ShowAndThenDoAction(() =>
                    {
                        if (game != null)
                        {
                            game.Exit();
                        } else {
                            Utils.Log("SettingsView: Cannot exit as no game object present.");
                            fadeOutView.isShown = false;
                        }
                    });
                }),
                new FullScreenQuestion.PossibleResponseData("No", () =>
                {
                    fullScreenQuestionView.isShown = false;

                    if (game != null)
                    {
                        game.gameAudio.sfxController.PlayUIClickSFX();
                    }
                })
            };

            fullScreenQuestionView.ShowWithQuestion(data);
        }

        // Called by UI
        public void OnClickedSettingsButton()
        {
            Utils.Log("SettingsView: SETTINGS button clicked");

            if (game != null)
            {
                game.gameAudio.sfxController.PlayUIClickSFX();
            }

            // Opening the subview discards any pending graphics changes, so it starts from the
            // live settings.
            settingsSubview.Show();
        }

        // Called by UI
        public void OnClickedSendFeedback()
        {
            Utils.Log("SettingsView: SEND FEEDBACK button clicked");

			if (game != null)
			{
				game.gameAudio.sfxController.PlayUIClickSFX();
			}

            // Each of the three answers hides this view and closes the question. The first two
            // also start DoSendFeedback, with and without the save upload.
            var data = new FullScreenQuestion.QuestionData
            {
                titleText = "Send save file?",
                contentText = "Would you like to upload your current save along with this email? If you're reporting a problem, uploading will help us resolve it.",
                possibleResponses = new List<FullScreenQuestion.PossibleResponseData>()
                {
                    new FullScreenQuestion.PossibleResponseData("Attach save file", () =>
                    {
                        Hide();
                        DoSendFeedback(true);
                        fullScreenQuestionView.isShown = false;
                    }),
                    new FullScreenQuestion.PossibleResponseData("Message only", () =>
                    {
                        Hide();
                        DoSendFeedback(false);
                        fullScreenQuestionView.isShown = false;
                    }),
                    new FullScreenQuestion.PossibleResponseData("Cancel", () =>
                    {
                        Hide();
                        fullScreenQuestionView.isShown = false;
                    }),
                }
            };

            fullScreenQuestionView.ShowWithQuestion(data);
        }

        // Called by UI
        public void OnClickedPostersAndMore()
        {
            Utils.Log("SettingsView: POSTERS AND MORE button clicked");

			if (game != null)
			{
				game.gameAudio.sfxController.PlayUIClickSFX();
			}

            string url = "http://www.studio.example/store";
            // Opens a fixed store web page through Application.OpenURL.
            Application.OpenURL(url);
        }

        #endregion

        private class UploadFailedException : Exception
        {
            public UploadFailedException(string message)
                : base(message)
            {
            }
        }

        /// <summary>
        /// Pausing on the ExternalPause layer, and later cancelling only that layer's command,
        /// leaves pauses on other clock layers as they were.
        /// </summary>
        protected override void OnShownValueChanged()
        {
            base.OnShownValueChanged();

            if (isShown)
            {
                clock.PauseTime(ClockLayer.ExternalPause);
            }
            else
            {
                clock.CancelTimeCommandForLayer(ClockLayer.ExternalPause);
            }
        }

        #region Unity Interface

        private void Awake()
        {
            seedStringText.text = seedStringInfoString;
            // Without an app version number, the label text is set to null.
            gameVersionText.text = appVersionNumber != null ? "Version: " + appVersionNumber.versionNumberString : null;
            GameObject canvas = gameObject.FindChildWithName("Canvas");
            GameObject settingsView = canvas.FindChildWithName("SettingsView");
            // Assigns the Animator on the Canvas/SettingsView child to showHideAnimator for the
            // show/hide base class.
            showHideAnimator = settingsView.GetComponent<Animator>();

            // remove when settingsview destroyed automatically
            _eventHelper.AddListener("UserInteractedWithGlobeCamera",
                (src, data) => OnUserInteractedWithGlobeCamera());
        }

        private void OnDestroy()
        {
            _eventHelper.RemoveAllListeners();
        }

        #endregion

        /// <summary>
        /// Any globe camera interaction closes the view through the game controller.
        /// </summary>
        private void OnUserInteractedWithGlobeCamera()
        {
            gameController.HideSettingsView();
        }
        #region Debug send data

        /// <summary>
        /// Builds and opens a feedback email. With sendSaveFile set and a save present, it first
        /// uploads the save and waits for a reference before opening the mail.
        /// </summary>
        private void DoSendFeedback(bool sendSaveFile)
        {
            Utils.Log("Sending feedback " + (sendSaveFile ? "WITH" : "WITHOUT") + " save file");

            // Takes the save reference, which is null when nothing was uploaded, and builds a
            // mailto link. The body holds the version number, a reference line when one was given
            // and sendSaveFile is set, the tail of any current story text, and a prompt for the
            // player's feedback.
            Action<string> openEmailAction = (saveDataRef) =>
            {
                string subject = "80 Days Feedback";

                string miscInfo = " Version Number: " + GameData.Static.appVersionNumber.versionNumberString + "\n";
                if (saveDataRef != null)
                {
                    // The reference text appears only with sendSaveFile, but the line break is
                    // added for any non-null reference.
                    miscInfo += (sendSaveFile ? " Save Upload Ref: " + saveDataRef : String.Empty) + "\n";
                }
                Story.IStoryView storyView = Static.storyView;
                // Story text is included only when a story view exists and has a story.
                if (storyView != null && storyView.hasStory)
                {
                    miscInfo += "\n Current Story Content (remove if not relevant):\n\n";
                    String storyText = storyView.currentText;
                    // Long story text keeps only its last 1000 characters. For example, a
                    // 1500-character text drops its first 500 characters and gains a '<snip> '
                    // prefix.
                    int maxTextLen = 1000;
                    if (storyText.Length > maxTextLen)
                    {
                        storyText = "<snip> " + storyText.Substring(storyText.Length - maxTextLen);
                    }
                    miscInfo += storyText;
                    miscInfo += "\n";
                }
                miscInfo += "\n Please add your feedback:";

                String to = "80days-feedback-desktop@studio.example";

                string mailto = "mailto:" + to + "?subject=" + Utils.WWW.EscapeURL(subject);
                if (miscInfo != null)
                {
                    mailto += "&body=" + Utils.WWW.EscapeURL(miscInfo);
                }
                // The subject and body are escaped separately, so they survive spaces and line
                // breaks.
                Utils.Log("Using URL to send email: " + mailto);
                Application.OpenURL(mailto);
            };

            if (sendSaveFile)
            {
                byte[] data = game.latestSaveData;
                // A null latestSaveData falls through to an email with no save reference.
                if (data != null)
                {
                    Utils.Log("Uploading latest save data (" + data.Length + " bytes) to parse");

                    // put up temporary question while we upload
                    var uploadingQuestion = new FullScreenQuestion.QuestionData
                    {
                        titleText = "Uploading Save",
                        contentText = "Please wait while we upload your current save...",
                    };

                    // This placeholder question sets no responses. The main-thread continuation
                    // below hides it once the upload finishes.
                    fullScreenQuestionView.ShowWithQuestion(uploadingQuestion);

                    // The completion source turns the two chained uploads into one Task<string>.
                    // Every branch below sets a result, either an object id or a failure text, so
                    // the email still opens when an upload fails.
                    TaskCompletionSource<String> saveRefTCS = new TaskCompletionSource<string>();
                    Task<String> saveRefTask = saveRefTCS.Task;
                    // The upload starts on a worker thread through Task.Run, keeping the main
                    // thread free while the waiting question shows.
                    Task.Run(() =>
                    {
                        ParseFile saveUploadFile = new ParseFile("Save Data", data);
                        saveUploadFile.SaveAsync().ContinueWith(task1 =>
                        {
                            // if we succeed in uploading save data, save an object containing reference to save data and metadata
                            if (task1.IsCompleted && !task1.IsFaulted && !task1.IsCanceled)
                            {
                                Utils.Log("Successfully uploaded savegame file to Parse");

                                // After the file upload, a 'FeedbackSaveUpload' object that
                                // references the file is saved with the shared default ACL. That
                                // object's ObjectId becomes the reference in the email.
                                var saveUploadObject = ParseObject.Create("FeedbackSaveUpload");
                                saveUploadObject.ACL = GameData.Multiplayer.Parse.ParseHelpers.defaultACL;
                                saveUploadObject["SaveData"] = saveUploadFile;

                                // Wait() keeps this continuation running until the object save has
                                // finished and the result is set.
                                saveUploadObject.SaveAsync().ContinueWith(task2 =>
                                {
                                    if (task2.IsCompleted && !task2.IsFaulted && !task2.IsCanceled)
                                    {
                                        Utils.Log("Feedback save object successfully uploaded to Parse");
                                        saveRefTCS.SetResult(saveUploadObject.ObjectId);
                                    }
                                    else
                                    {
                                        Utils.Log(Utils.LogType.Warning, "Could not upload feedback save object to parse");
                                        saveRefTCS.SetResult("Save Object Upload Failed");
                                    }
                                }).Wait();
                            }
                            else
                            {
                                Utils.Log(Utils.LogType.Warning, "Could not upload savegame file to Parse.");
                                saveRefTCS.SetResult("Save File Upload Failed");
                            }
                        });
                    });

                    // Opening the URL and hiding the question touch Unity objects, so this runs on
                    // the main thread through ContinueInMainThreadWith.
                    saveRefTask.ContinueInMainThreadWith(task =>
                    {
                        openEmailAction(task.Result);
                        fullScreenQuestionView.Hide();
                    });
                }
                else
                {
                    Utils.Log("Can't upload latest save data as there is no current save.");
                    openEmailAction(null);
                }
            }
            else
            {
                // Without the save option, the email opens straight away with no reference.
                openEmailAction(null);
            }
        }

        #endregion
    }
}
