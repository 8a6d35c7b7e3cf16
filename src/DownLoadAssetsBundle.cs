/*
 * Holds one asset bundle path and its version string for a download queue.
 */
using UnityEngine;

public class DownLoadAssetsBundle {
    public string url;
    public string bundle_version;
}
