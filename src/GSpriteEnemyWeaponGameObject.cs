/// <summary>
/// Base sprite for enemy projectiles, built from a named atlas element, with an empty overridable
/// Update.
/// </summary>
public class GSpriteEnemyWeaponGameObject : FSprite
{
    public GSpriteEnemyWeaponGameObject(string elementName)
        : base(Futile.atlasManager.GetElementWithName(elementName))
    {
    }

    public virtual void Update()
    {
    }

}
