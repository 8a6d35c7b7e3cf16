/*
 * Serializable record for one ad campaign; ShopAdsController fills only id, name, icon, detail,
 * remark, location and advertisements from the server reply, and the views read those.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class AdsObjectData
{
    public int id;
    public string name;
    public string location;
    public string remark;
    public string start_time;
    public string end_time;
    public int budget_is_unlimited;
    public string detail;
    public string icon;
    public string url;
    public int platform;
    public int market;
    public int price;
    public int subscription_duration;
    public int remaining;
    public int duplication_type;
    public List<Advertisement> advertisements = new List<Advertisement>();

}
