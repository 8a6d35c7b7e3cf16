// Stand-in for the UnionAssets event dispatcher plugin: the MonoBehaviour base of SAC_Singleton.
// None of its own members is called by the game.
using UnityEngine;

namespace UnionAssets.FLE
{
	public class EventDispatcher : MonoBehaviour {
	}
}
