/// <summary>
/// Base sprite for weapon projectiles, built from a named atlas element, carrying an id, a kill
/// power, a direction string and a player-collision flag for subclasses and callers.
/// </summary>
public class GSpriteWeaponGameObject : FSprite
{
    public GSpriteWeaponGameObject(string elementName)
        : base(Futile.atlasManager.GetElementWithName(elementName))
    {
    }

    public virtual void Update()
    {
    }

    public virtual int thisId { get; set;
    }

    public virtual int killPower { get; set;
    }

    public virtual string direction { get; set;
    }

    public virtual bool playerCollision { get; set;
    }

}
