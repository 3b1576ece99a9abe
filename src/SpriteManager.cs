/*
 * Looks up sprites by string key. keys, sprites and subSprites are parallel arrays, and each
 * getter returns the entry at the index of the first matching key, or null when no key matches.
 */
using UnityEngine;

public class SpriteManager : MonoBehaviour
{
    public string[] keys;
    public Sprite[] sprites;
    public Sprite[] subSprites;

    public Sprite GetSprite(string _val)
    {
        for(int i = 0; i < keys.Length; i++)
        {
            if(keys[i] == _val)
                return sprites[i];
        }

        return null;
    }

    public Sprite GetSubSprite(string _val)
    {
        for (int i = 0; i < keys.Length; i++)
        {
            if (keys[i] == _val)
                return subSprites[i];
        }

        return null;
    }
}
