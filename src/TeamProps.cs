/*
 * Plain data for a team: its identity, app and platform identifiers, number colors, and ad and
 * link flags. GlobalConfig fills it by deserializing the Team/config resource, and copies out only
 * the four team fields.
 */
using UnityEngine;

public class TeamProps
{
    public string team;
    public string teamName;
    public string teamLocale;
    public string teamBundle;

    public string productName;
    public string appBundle;
    public string fbAppId;
    public string unityProjectId;

    public ColorModel shirtNumberColor;
    public ColorModel unplayedNumberColor;
    public ColorModel puckNumberColor;

    public bool noAds;
    public bool vanilla;
    public bool blockAds;
    public string branchKey;
    public string branchUri;

}
