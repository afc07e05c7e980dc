/*
 * Plain data shapes that Json.NET fills from a subpage payload: BasicsSubpageInfoPayload is the
 * root, holding page-view analytics entries and the content items a subpage shows.
 */
using System.Collections.Generic;
using UnityEngine;
using Core.Localization.LinguaFranca.Runtime;
using CYDAVIK.Core.V1.Utils;
using Newtonsoft.Json;

public class BasicsSubpageContent
{
    public string id;
    public string title;
    public string headerTitle;

    /// <summary>
    /// JsonProperty lets Json.NET fill these private fields from the payload; other code reads them
    /// only through GetSoundHover.
    /// </summary>
    [JsonProperty(propertyName: "soundHover")]
    string soundHover;

    [JsonProperty(propertyName: "soundHoverInt")]
    string soundHoverInt;

    public string buttonImage;
    public string navigationId;
    public int activityID;
    public string URL;
    public string linkType;
    public string groupActivityName;
    public string eventType;
    public string analyticsId;

    /// <summary>
    /// The EU market always gets soundHover; elsewhere en_US gets soundHoverInt and every other
    /// language gets soundHover, so only a non-EU en_US user hears the Int variant.
    /// </summary>
    public string GetSoundHover()
    {
        MarketLocation market;
        Language language;
        MarketAndLanguage.Initialize(out market, out language);

        string sound = null;
        if(market == MarketLocation.EU)
        {
            sound = soundHover;
        }
        else if(language == Language.en_US)
        {
            sound = soundHoverInt;
        }
        else
        {
            sound = soundHover;
        }

        return sound;
    }
}

public class BasicsSubpageAnalyticsPageView
{
	public string url;
	public string area;
	public string page_wall;
	public string page_category;
	public string page_section;
	public string page_detail;
}

public class BasicsSubpageInfoPayload
{
    public string subpageName;
    public int subpageID;
    public string subpageType;
    public string headerTitle;
    public IList<BasicsSubpageAnalyticsPageView> analyticsPageView;
    public IList<BasicsSubpageContent> content;
    public string packageUrl;
    public string bundleManifest;
}
