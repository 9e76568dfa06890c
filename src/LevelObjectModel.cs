/*
 * Describes a placed level object: type, position, scale (defaulting to the global unit scale
 * factor) and a loose property dictionary. Each typed getter returns a fallback when the
 * dictionary is null, the key is absent or the value is null. The fallbacks are an empty string,
 * 0, false, 0f, null or default(T). The int, bool and float getters convert through ToString and
 * TryParse, so an unparseable value also gives the fallback. exportJson serializes the whole
 * object through Utils.ToJson.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class LevelObjectModel {
	public string objectType;
	public PositionModel position;
	public float scale = GlobalConfig.unitScaleFactor;
	public Dictionary<string, object> properties;

	public LevelObjectModel() {}

	public string GetStringProp(string key)
	{
		if ( properties == null || ! properties.ContainsKey(key) ){
			return string.Empty;
		}
		var obj = properties[key];
		if ( obj == null ) {
			return string.Empty;
		}
		return obj.ToString();
	}

	public int GetIntProp(string key)
	{
		if ( properties == null || ! properties.ContainsKey(key) ){
			return 0;
		}
		var obj = properties[key];
		if ( obj == null ) {
			return 0;
		}
		int r = 0;
		// A stored "3.5" fails int parsing and returns 0.
		int.TryParse( obj.ToString(), out r );
		return r;
	}

	public bool GetBoolProp(string key)
	{
		if ( properties == null || ! properties.ContainsKey(key) ){
			return false;
		}
		var obj = properties[key];
		if ( obj == null ) {
			return false;
		}
		bool r = false;
		bool.TryParse( obj.ToString(), out r );
		return r;
	}

	public float GetFloatProp(string key)
	{
		if ( properties == null || ! properties.ContainsKey(key) ){
			return 0f;
		}
		var obj = properties[key];
		if ( obj == null ) {
			return 0f;
		}
		float r = 0f;
		// This float.TryParse overload uses the current culture, so the accepted decimal separator
		// depends on the device locale.
		float.TryParse( obj.ToString(), out r );
		return r;
	}

	public JObject GetJObjectProp(string key) {
		if ( properties == null || ! properties.ContainsKey(key) ){
			return null;
		}
		var obj = properties[key];
		if ( obj == null ) {
			return null;
		}
		// A value of any other type gives null through the as cast.
		return obj as JObject;
	}

	public T GetObjectProp<T>(string key)
	{
		if ( properties == null || ! properties.ContainsKey(key) ){
			return default(T);
		}
		// A direct cast with no conversion: a stored value of a different type throws
		// InvalidCastException.
		T obj = (T)properties[key];
		if ( obj == null ) {
			return default(T);
		}
		return obj;
	}

	public string exportJson(){
		return Utils.ToJson(this);
	}
		
	

}
