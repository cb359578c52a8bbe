// Host: builds the story screens under GameViews: the story view with its sentence, word, choice and continue
// prefabs; the conversation view with its options and the three option-button prefabs; the intro; the large title.
using GameViews.Converse;
using GameViews.Intro;
using GameViews.LargeTitle;
using GameViews.Story;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    public static partial class SceneBuilder
    {
        /// <summary>
        /// Builds the four story screens under the views root in a fixed order: the story view, the
        /// conversation view, the intro and the large title. Each is a child of the still-inactive
        /// views root, so none of their Awake or OnEnable calls run until BuildGameScene activates
        /// that root.
        /// </summary>
        static partial void BuildStoryViews(GameObject views)
        {
            StoryViewsStoryView(views);
            StoryViewsConversationView(views);
            var intro = NewChild(views, "IntroView");
            intro.AddComponent<Animator>();
            intro.AddComponent<IntroView>();

            var largeTitle = NewChild(views, "LargeTitleView");
            largeTitle.AddComponent<Animator>();
            // The heading element goes on the same object as the title's Text, and the large-title
            // view keeps a reference to that element.
            var title = StoryViewsText(largeTitle, "Title").gameObject.AddComponent<StoryHeadingElement>();
            title.simpleFadeDuration = 1f;
            largeTitle.AddComponent<LargeTitleView>().title = title;
        }

        /// <summary>The story view; its contents instantiate the sentence, choice and continue prefabs.</summary>
        static void StoryViewsStoryView(GameObject views)
        {
            var root = NewCanvas(views, "StoryView");
            root.AddComponent<Animator>();
            var view = root.AddComponent<StoryView>();
            // The contents rectangle is 800 by 600 and centred on the canvas; its vertical layout
            // group stacks the elements it instantiates.
            var contents = NewRect(root, "Contents", 0, 0, 800, 600).AddComponent<StoryViewContents>();
            contents.gameObject.AddComponent<VerticalLayoutGroup>();
            // The view and its contents reference each other, so both links are set here.
            view.contents = contents;
            contents.storyView = view;

            // The word prefab, with a Text and a CanvasGroup, is shared as wordPrefab by both the
            // sentence and the choice prefabs.
            var word = StoryViewsPrefab("Word");
            word.AddComponent<Text>();
            word.AddComponent<CanvasGroup>();

            var sentence = StoryViewsPrefab("Sentence").AddComponent<StorySentenceElement>();
            sentence.wordPrefab = word;
            contents.sentencePrefab = sentence;

            // The choice prefab holds a sentence element and a choice element on one object.
            // Clicking it calls that choice element's OnClicked.
            var choiceObject = NewUIPrefab("Choice", 800, 40);
            choiceObject.AddComponent<Animator>();
            choiceObject.AddComponent<StorySentenceElement>().wordPrefab = word;
            var choice = choiceObject.AddComponent<StoryChoiceElement>();
            // NewButtonOn reuses an existing Image or adds one, then marks it as a raycast target
            // so the button can be clicked.
            NewButtonOn(choiceObject, choice.OnClicked);
            contents.choicePrefab = choice;

            var continueObject = NewUIPrefab("Continue", 800, 40);
            var continueElement = continueObject.AddComponent<StoryContinueElement>();
            continueElement.simpleFadeDuration = 0.5f;
            NewButtonOn(continueObject, continueElement.OnClicked);
            // The label is a child of the prefab and reads "Continue".
            StoryViewsText(continueObject, "Text").text = "Continue";
            contents.continuePrefab = continueElement;
        }

        /// <summary>The conversation view: the character, what each side said, and the options.</summary>
        static void StoryViewsConversationView(GameObject views)
        {
            var root = NewCanvas(views, "ConversationView");
            root.AddComponent<Animator>();
            var view = root.AddComponent<ConversationView>();
            var character = NewChild(root, "Character");
            // NewChild adds no RectTransform, so the character gets one here, before its Image and
            // ConversationCharacter.
            character.AddComponent<RectTransform>();
            character.AddComponent<Image>();
            view.character = character.AddComponent<ConversationCharacter>();
            view.characterNameText = StoryViewsText(root, "CharacterNameText");
            view.characterDialogText = StoryViewsText(root, "CharacterDialogText");
            view.playerDialogText = StoryViewsText(root, "PlayerDialogText");

            var optionsObject = NewStretch(root, "Options");
            var options = optionsObject.AddComponent<ConverseOptionsView>();
            options.conversationView = view;
            options.optionsHeader = StoryViewsText(optionsObject, "OptionsHeader");
            options.infoText = StoryViewsText(optionsObject, "InfoText");
            // The options container sits 200 below the centre of the options area and is 800 by
            // 200. GetComponent returns the RectTransform that NewRect added.
            options.optionsContainer = NewRect(optionsObject, "OptionsContainer", 0, -200, 800, 200).GetComponent<RectTransform>();
            options.optionsContainer.gameObject.AddComponent<VerticalLayoutGroup>();
            options.topicStarterConversationOptionButtonPrefab = StoryViewsOptionPrefab<TopicStarterConversationOptionButton>("TopicButton");
            options.linkConversationOptionButtonPrefab = StoryViewsOptionPrefab<LinkConversationOptionButton>("LinkButton");
            options.itemConversationOptionButtonPrefab = StoryViewsOptionPrefab<ItemConversationOptionButton>("ItemButton");
            view.optionsView = options;
        }

        /// <summary>
        /// Adds T before the button, so the button's listener is that prefab's own Click. The
        /// "Text" label is created but not stored in any field.
        /// </summary>
        static T StoryViewsOptionPrefab<T>(string name) where T : ConversationOptionButton
        {
            var prefab = NewUIPrefab(name, 800, 40);
            var option = prefab.AddComponent<T>();
            NewButtonOn(prefab, option.Click);
            StoryViewsText(prefab, "Text");
            return option;
        }

        /// <summary>An active object under the inactive prefab holder, kept out of the scene.</summary>
        static GameObject StoryViewsPrefab(string name)
        {
            var prefab = NewPrefab(name);
            // This adds a RectTransform with its default size, whereas NewUIPrefab also sets a
            // size.
            prefab.AddComponent<RectTransform>();
            return prefab;
        }

        static Text StoryViewsText(GameObject parent, string name)
        {
            // Gives the parent a child with a rectangle and a Text whose content is empty; callers
            // set the text themselves.
            var obj = NewChild(parent, name);
            obj.AddComponent<RectTransform>();
            return obj.AddComponent<Text>();
        }
    }
}
