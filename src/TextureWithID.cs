/*
 * Plain data holder pairing an integer id with a texture string.
 */
using UnityEngine;

public class TextureWithID  {
    public int id;
    public string tex;


    public TextureWithID(int i, string t)
    {
        id = i;
        tex = t;
    }
}
