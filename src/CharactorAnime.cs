/*
 * Sets the isKabedon Animator flag on the Kabedon object back to false when OnAnimetionDidFinish
 * is called.
 */
using UnityEngine;
using DataUtils;

public class CharactorAnime : MonoBehaviour {
    void Start () {
    }

    void Update () {
    }
    
    public void OnAnimetionDidFinish(){
		Animator kabedonAnimator = GameObject.Find("Kabedon").GetComponent<Animator>();
		kabedonAnimator.SetBool("isKabedon", false);
    }
}
