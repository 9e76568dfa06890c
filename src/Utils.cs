/*
 * Shared helpers for building WWW GET requests and JSON POST requests with debug logging, and for
 * JSON conversion that drops nulls. They also read text from Resources, files and colon-separated
 * assets, and format seconds as minutes and seconds.
 */
using System;
using System.Collections.Generic;
using System.IO ;
using System.Linq ;
using System.Text ;
using Collections = System.Collections;
using UnityEngine;
using Ludiq ;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static class Utils
{
  public static WWW wwwGet (string url)
  {
    return wwwGet(url, null) ;
  }

  public static WWW wwwGet (string url, Dictionary<string, string> headers)
  {
    if (GlobalConfig.debug) {
      Debug.Log("WWW SEND \nURL=" + url + " \nHEADERS= " + Utils.ToJson(headers)) ;
    }
    return new WWW(url, null, headers) ;
  }

  public static WWW wwwPost (string url)
  {
    return wwwPost(url, new WWWForm(), null) ;
  }

  public static WWW wwwPost (string url, System.Object data)
  {
    return wwwPost(url, data, null) ;
  }

  public static WWW wwwPost (string url, System.Object data, Dictionary<string, string> headersIn)
  {
    var json = Utils.ToJson(data) ;
    if (GlobalConfig.debug) {
      Debug.Log("WWW SEND \nURL=" + url + " \nDATA= " + json + " \nHEADERS= " + Utils.ToJson(headersIn)) ;
    }
    byte[] postData = Encoding.ASCII.GetBytes(json.ToCharArray()) ;
    // The JSON Content-Type entry is always present, and caller headers are added after it.
    var headers = new Dictionary<string, string>() {
      {"Content-Type", "application/json"},
    } ;
    if (headersIn != null) {
      foreach (var key in headersIn.Keys) {
        headers.Add(key, headersIn[key]) ;
      }
    }
    return new WWW(url, postData, headers) ;
  }

  public static void PrintWWW (WWW www)
  {
    if (GlobalConfig.debug) { 
      Debug.Log("WWW RES \nURL=" + www.url + "\nDATA=" + www.text + "\nRES=" + Utils.ToJson(www.responseHeaders)) ;
    }
  }

  public static string LoadResourceJsonfile(string path) {
    // For example, "levels.json" loads the TextAsset at Resources path "Json/levels".
    string jsonpath = "Json/" + path.Replace(".json", string.Empty);
    TextAsset jsonfile = Resources.Load<TextAsset>(jsonpath);

    return jsonfile.text;
  }

  public static string MMSS (float secs)
  {
    // Seconds are floored first, so 125.9 becomes 125 and gives "2:05". Minutes are not padded and
    // can exceed 59.
    secs = Mathf.Floor(secs) ;
    string floorMinutes = Mathf.Floor(secs / 60).ToString();
    string floorSeconds = (secs % 60).ToString("00");

    return floorMinutes + ":" + floorSeconds;
  }

  public static string ToJson (System.Object o)
  {
    // Null fields are omitted on write and ignored on read.
    var settings = new JsonSerializerSettings {
      NullValueHandling = NullValueHandling.Ignore
    } ;
    return JsonConvert.SerializeObject (o, Newtonsoft.Json.Formatting.None, settings) ;
  }

  public static T FromJson<T> (string s)
  {
    var settings = new JsonSerializerSettings {
      NullValueHandling = NullValueHandling.Ignore
    } ;
    return JsonConvert.DeserializeObject<T> (s, settings) ;
  }

  public static void SaveFile (string file, string data)
  {
    // The file is deleted and then rewritten in full; File.Delete does nothing if the file is
    // absent.
    File.Delete (file);
    File.WriteAllText(file, data);
  }

  public static string ReadFile (string file)
  {
    string output = String.Empty;
    try {
       var theReader = new StreamReader(file);
       // Lines are joined with no separator. A read error returns whatever was gathered so far, or
       // an empty string.
       while (!theReader.EndOfStream){
       string lineOfText = theReader.ReadLine();
       output += lineOfText;
       }
       theReader.Close();
    }catch(Exception){
    }
    return output;
  }

  public static Dictionary<string, string> ReadINI (string file)
  {
    Dictionary<string, string> ret = new Dictionary<string, string> ();
    var fileTxt = (Resources.Load(file) as TextAsset) ;
    string[] paramArray = fileTxt.text.Split('\n');
    foreach (string param in paramArray) {
      // Each line splits at its first colon, and later colons are rejoined, so "k:a:b" maps k to
      // "a:b". A line with no colon maps to an empty string, and a repeated key keeps its last
      // value.
      ret[param.Split(':')[0]] = String.Join(":", param.Split(':').Skip(1).ToArray()) ;
    }
    return ret;
  }
}
