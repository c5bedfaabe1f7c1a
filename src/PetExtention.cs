/*
 * Holds a pet type, a gacha table id and an in-game model name, set by the constructor and
 * read-only outside the class because of the private setters.
 */
using System;
using Assets.Script.Common;

public class PetExtention
{
    public PetExtention(PetType type, long gachaTableID, string ingameModel)
    {
        Type = type;
        GachaTableID = gachaTableID;
        IngameModel = ingameModel;
    }

    public PetType Type
    {
        get; private set;
    }

    public long GachaTableID
    {
        get; private set; 
    }

    public string IngameModel
    {
        get; private set;
    }
}
