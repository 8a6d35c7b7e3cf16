/*
 * Keeps the player's local identity and counters in PlayerPrefs: a random UUID made once on first
 * launch, a first-access flag, the user id, a device token and a point total. Each setter updates
 * its field and writes the value through to PlayerPrefs.
 */
using System;
using UnityEngine;

public class Me {

    private string userId;
	private string uuid;
	private int isNotFirstAccess;
    private string deviceToken;
    private int point;

    /// <summary>
    /// On the first launch it stores the flag as 1 for later runs but reports 0 for this instance,
    /// so getIsNotFirstAccess returns 0 only on the very first construction.
    /// </summary>
    public Me() {

		if (!PlayerPrefs.HasKey ("uuid")) {

			Guid guid = System.Guid.NewGuid();
			uuid = guid.ToString();
			PlayerPrefs.SetString("uuid", uuid);

			PlayerPrefs.SetInt("isNotFirstAccess", 1);
			PlayerPrefs.Save();
			isNotFirstAccess = 0;

		}else {
			uuid = PlayerPrefs.GetString ("uuid");
			isNotFirstAccess = PlayerPrefs.GetInt ("isNotFirstAccess");
		}

        userId = PlayerPrefs.GetString("userId");
        point = PlayerPrefs.GetInt("CurrentPoint");
    }

	public string  getUuId () {
		return uuid;
	}

    public void setUserId(string _userId){
        userId = _userId;
        PlayerPrefs.SetString("userId" , userId);
        PlayerPrefs.Save();

    }

    public string getUserId(){
        return userId;
    }

    public void setDeviceToken(string _deviceToken){
        deviceToken = _deviceToken;
        PlayerPrefs.SetString("deviceToken" , deviceToken);
        PlayerPrefs.Save();
    }

    private string getDeviceToken(){
        return deviceToken;
    }

	public int getIsNotFirstAccess () {
		return isNotFirstAccess;
			
	}

    public int getPoint () {
        return point;
    }

    /// <summary>
    /// Unlike the other setters, this one does not call PlayerPrefs.Save.
    /// </summary>
    public void setPoint (int currentPoint) {
        point = currentPoint;
        PlayerPrefs.SetInt("CurrentPoint" , point);
    }




}
