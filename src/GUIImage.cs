/*
 * Image that takes its sprite from a sprite atlas by name; setting either Atlas or SpriteName to a
 * new value reloads the sprite through ChangeSprite.
 */
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

/// <summary>
/// 组件扩展之Image
/// </summary>
[AddComponentMenu("UI/GUIImage", 10)]
public class GUIImage : Image
{
    /// <summary>
    /// 精灵图集
    /// </summary>
    [SerializeField]
    private SpriteAtlas m_SpriteAtlas;

    public SpriteAtlas Atlas
    {
        get => m_SpriteAtlas;
        set
        {
            if (m_SpriteAtlas != value)
            {
                m_SpriteAtlas = value;
                ChangeSprite();
            }
        }
    }

    [SerializeField]
    private string     m_SpriteName = "";
    
    public string SpriteName
    {
        get => m_SpriteName;
        set
        {
            if (m_SpriteName != value)
            {
                m_SpriteName = value;
                ChangeSprite();
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // On wake, the sprite is reloaded from the atlas if it is missing or if its name without a
        // (Clone) suffix differs from SpriteName.
        if (sprite == null)
            ChangeSprite();
        else if (sprite.name.Replace("(Clone)","") != SpriteName)
        {
            ChangeSprite();
        }
    }

    private void ChangeSprite()
    {
        // Without an atlas, the sprite is cleared to null.
        sprite = Atlas ? Atlas.GetSprite(SpriteName) : null;
    }
}
