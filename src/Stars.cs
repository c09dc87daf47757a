/*
 * Draws a row of star slots: the first number slots get the gold or magenta texture, and the rest
 * get white.
 */
using UnityEngine;

public class Stars : MonoBehaviour
{
    public UITexture[] stars;
    public Texture2D whiteStar;
    public Texture2D magentaStar;
    public Texture2D goldStar;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void DisplayStar(int number, bool isGold)
    {
        int index = 0;
        foreach (var star in stars)
        {
            // A slot is filled when its index is below number: 3 on five slots colours 0 to 2 and
            // whitens 3 and 4, and 0 or less makes all white.
            if (number > index)
            {
                if (isGold)
                    stars[index].mainTexture = goldStar;
                else
                    stars[index].mainTexture = magentaStar;
            }
            else
            {
                stars[index].mainTexture = whiteStar;
            }
            index++;
        }
    }
}
