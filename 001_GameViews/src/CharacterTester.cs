using GameViews.Converse;
using static Utils;
using UnityEngine;
using GameData.Characters;
using GameResources;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GameData;

#if UNITY_EDITOR
using UnityEditor;
#endif

[ExecuteInEditMode]
public class CharacterTester : MonoBehaviour
{
	ConversationCharacter character;

	ConversationCharacterData[] characters;

	public ConversationCharacterData characterData;
	ConversationCharacterData savedCastMemberData;

	void CheckData()
	{
		character = GetComponentInChildren<ConversationCharacter>();
		if (characters.IsNullOrEmpty() )
			GetCharacters();
	}

	void Start()
	{
		CheckData();
	}

	[ContextMenu("Get Previous Character")]
	public void GetPreviousCharacter()
	{
		CheckData();

		int myIndex = characters.FindIndex(characterData);

		characterData = characters.GetRepeating(myIndex-1);

		UpdateCharacter(characterData);
	}

	[ContextMenu("Get Next Character")]
	public void GetNextCharacter()
	{
		CheckData();

		int myIndex = characters.FindIndex(characterData);
		characterData = characters.GetRepeating(myIndex+1);
		UpdateCharacter(characterData);
	}

	[ContextMenu("Get Random Character")]
	public void GetRandomCharacter()
	{
		CheckData();

		characterData = characters.GetRandomItem();
		UpdateCharacter(characterData);
	}

	void Update()
	{
		if (characterData != null)
		{
			UpdateCharacter(characterData);
		}
	}

	void UpdateCharacter(ConversationCharacterData _characterData)
	{
		character.SetImage(_characterData);
	}

	void GetCharacters()
	{
		characters = Resources.LoadAll<ConversationCharacterData>("Character Placements");
	}
}
