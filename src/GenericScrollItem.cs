/*
 * Holds one list entry's label, texture and star display plus a click hook. OnButtonClick forwards
 * to onClick only when it is set, and SetStar always leaves exactly one of the two star objects
 * active.
 */
using UnityEngine;

public class GenericScrollItem : MonoBehaviour {

	public UILabel label;
	public System.Action onClick;
	public Transform nextItemPos;
	public Transform nextRowPos;
	public UITexture texture;

	public GameObject goldStar;
	public GameObject greyStar;

	public string data1;
	public string data2;

	/// <summary>
	/// Reads and writes the label's text directly, so label must be assigned before use.
	/// </summary>
	public string Text{
		get{ 
			return label.text;
		}
		set{
			label.text = value;
		}
	}

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnButtonClick(){
		if(onClick != null){
			onClick();
		}
	}

	public void SetStar(bool isGold)
	{
		if( isGold )
		{
			goldStar.SetActive(true);
			greyStar.SetActive(false);
		}
		else
		{
			goldStar.SetActive(false);
			greyStar.SetActive(true);
		}
	}
}
