/*
 * Holds environment, version and user token strings, with no behaviour of its own.
 */
using UnityEngine;

#pragma warning disable 0414
#pragma warning disable 0219

public class UrlConfig {
  public string env;
  public string version;
  public string userToken ;
}
