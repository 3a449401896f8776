/// <summary>
/// Base sprite for bonus items: it loads a named atlas element and exposes empty overridable Start
/// and Update hooks plus an active flag.
/// </summary>
public class GSpriteBonusGameObject : FSprite
{
    public GSpriteBonusGameObject(string elementName)
        : base(Futile.atlasManager.GetElementWithName(elementName))
    {

    }

    public virtual void Start()
    {
    }
    // Update is called once per frame
    public virtual void Update()
    {

    }

    public virtual bool active { get; set;
    }
}
