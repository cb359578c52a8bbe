/*
 * Story custom content that carries a single styleName string. The string is taken from the
 * authoring dictionary or restored from saved JSON, and is written back through tokenOfData.
 */
using UnityEngine;
using System.Collections.Generic;

using Newtonsoft.Json.Linq;

public class NextHeadingStyle : Teltedor.IStoryCustomContent {
	public NextHeadingStyle (Dictionary<string, object> userDictionary) {
		
		object styleNameObject;

		// A missing key, or a value that is not a string, leaves styleName null because of the as
		// cast.
		userDictionary.TryGetValue ("styleName", out styleNameObject);
		this.styleName = styleNameObject as string;
	}

	/// <summary>
	/// Restores from saved data.
	/// </summary>
	public NextHeadingStyle (JToken data) {
		this.tokenOfData = data;
	}
	
	public string styleName;

	public JToken tokenOfData {
		get {
			var data = new JObject ();
			data ["styleName"] = this.styleName;
			return data;
		}
		set {
			styleName = value.ChildAsObject<string> ("styleName");
		}
	}
}
