/*
 * Holds the fixed site and point-management base URLs; every new Config returns the same values
 * through its getters.
 */
using UnityEngine;

public class Config
{
	private string site_url = "http://service.example"; //サイトURL
	private string point_url = "http://service.example/index.php/"; //ポイント管理サイトのURL
	
	public Config()
	{
	}


	public string getSiteUrl()
	{
		return site_url;
	}

	public string getPointUrl()
	{
		return point_url;
	}
}
