/*
 * Each LateUpdate, reads the name of the sprite the renderer currently shows and, when that name
 * has exactly two underscore-separated parts, loads a replacement sprite from Resources built from
 * spritePrefix and the part after the underscore.
 */
using UnityEngine;

public class CharacterSkinChange : MonoBehaviour
{
	public string characterFolder = "Enemy";
	public bool special = false;
	public string spritePrefix;

	SpriteRenderer sprite;

	// Use this for initialization
	void Start ()
	{
		sprite = GetComponent<SpriteRenderer> ();
	}
	
	// Update is called once per frame
	void LateUpdate ()
	{
		if (sprite.sprite == null)
			return;

		string[] splitted = sprite.sprite.name.Split ('_');

		if (splitted.Length >= 3)
			return;

		if (splitted.Length > 1)
		{
			string skinName = splitted[1];
			
			string testName = spritePrefix + "_" + skinName;
			
			if (!special)
			{
				// Compares against the GameObject's name rather than the sprite's; for example,
				// sprite "Walk_3" with prefix "Boy" loads Characters/<folder>/Boy_3 unless the
				// object is named "Boy_3"; the special branch loads Other/Boy3 with no underscore.
				if (testName != sprite.name)
				{
					sprite.sprite = Resources.Load<Sprite>("Textures/Characters/"+ characterFolder + "/" + spritePrefix + "_" + skinName);
				}
			}else{
				if (testName != sprite.name)
				{
					sprite.sprite = Resources.Load<Sprite>("Textures/Characters/Other/"+ spritePrefix + skinName);
				}
			}
		}
	}
}
