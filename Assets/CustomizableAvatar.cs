using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using INVITE.Configuration;

/// <summary>
/// A simple procedural avatar.
/// Unlike Player models that are snapshots,
/// Characters gives a level of procedural customization.
/// You select the color of the uniform/skin you pick the hair. etc.
/// </summary>
public class CustomizableAvatar : MonoBehaviour
{
    [Serializable]
    public class Hair
    {
        public Renderer renderer;
        public Material[] materials;
    }
    /// <summary>
    /// A holder for composit hair models.
    /// </summary>
    [Serializable]
    public class HairHolder
    {
        /// <summary>
        /// The hair style, e.g. "Short","Long","Middle"
        /// </summary>
        public HairStyles style;
        /// <summary>
        /// The list of models and materials that make that hairstyle.
        /// </summary>
        public Hair[] hair;
    }
    /// <summary>
    /// The renderer of this object.
    /// </summary>
    [SerializeField]
    private Renderer m_avatarRenderer;
    /// <summary>
    /// A list of the available hair styles this avatar can use. 
    /// </summary>
    [SerializeField]
    private HairHolder[] m_hairs = null;
    /// <summary>
    /// The hair objects and material that is rendered on this character. 
    /// </summary>
    private Hair[] m_hairObjects = null;

    /// <summary>
    /// The currently selected hair style.
    /// </summary>
    private HairHolder m_activeHair = null;

    // skin and uniform materials
    [SerializeField]
    private Material m_skinMaterial;
    [SerializeField]
    private Material[] m_uniformTopMaterials;
    [SerializeField]
    private Material[] m_uniformBottomMaterials;

    [SerializeField]
    private Material[] m_uniformTopMiddleMaterials;
    [SerializeField]
    private Material[] m_uniformBottomMiddleMaterials;
    [SerializeField]
    private float m_topMiddleMultiplier = 1.0f;
    [SerializeField]
    private float m_bottomMiddleMultiplier = 1.0f;

    // private color variables
    private HairStyles m_hairStyle;
    private HairColors m_hairColor;
    private SkinColors m_skinColor;
    private UniformColors m_uniformColor;

    /// <summary>
    /// The hairstyle of the avatar, swaps the models and materials.
    /// </summary>
    public HairStyles hairStyle //recolor target
    {
        get { return m_hairStyle; }
        set
        {
            if (m_hairStyle != value)
            {
                m_hairStyle = value;
                // changeHairStyle disables every hair first, so on a miss nothing would be drawn
                // without the fallback below.
                if (!changeHairStyle(m_hairStyle))
                {
                    // Fall back to the first configured style so some hair stays visible;
                    // m_hairStyle keeps the requested value even though it is not shown. This
                    // throws if m_hairs is empty.
                    changeHairStyle(m_hairs[0].style);
                }

            }
        }
    }

    /// <summary>
    /// returns a list of available hair styles.
    /// </summary>
    public HairStyles[] AvailableHairOptions
    {
        get
        {
            HairStyles[] result = new HairStyles[m_hairs.Length];
            for (int i = 0; i < result.Length; ++i)
            {
                result[i] = m_hairs[i].style;
            }
            return result;
        }
    }

    /// <summary>
    /// Gets/Sets the hair color of this avatar.
    /// </summary>
    public HairColors hairColor //recolor target
    {
        get { return m_hairColor; }
        set
        {
            // Unlike the other setters there is no equality check, so assigning the same colour
            // still repaints the active hair materials.
            m_hairColor = value;
            changeHairColor(getHairColor(m_hairColor));
        }
    }

    /// <summary>
    /// Returns the color that best represents the HairColors enum.
    /// </summary>
    private static Color getHairColor(HairColors color)
    {
        var code = GameConfiguration.GetHairColorCode(color);
        // Only the first three entries of the configured code are used as RGB; alpha takes the
        // Color default of 1.
        return new Color(code[0], code[1], code[2]);
    }

    /// <summary>
    /// Gets/Sets the skin color of this avatar.
    /// </summary>
    public SkinColors skinColor //recolor target
    {
        get { return m_skinColor; }
        set
        {
            if (m_skinColor != value)
            {
                m_skinColor = value;
                changeSkinColor(getSkinColor(m_skinColor));
            }
        }
    }

    /// <summary>
    /// Returns the color that best represents the SkinColors enum.
    /// </summary>
    private static Color getSkinColor(SkinColors color)
    {
        var code = GameConfiguration.GetSkinColorCode(color);
        return new Color(code[0], code[1], code[2]);
    }

    /// <summary>
    /// The uniform color of this character.
    /// </summary>
    public UniformColors uniformColor //recolor target
    {
        get { return m_uniformColor; }
        set
        {
            if (m_uniformColor != value)
            {
                // The uniform code must hold at least six floats: top RGB then bottom RGB (see
                // changeUniformColor).
                m_uniformColor = value;
                changeUniformColor(GameConfiguration.GetUniformColorCode(m_uniformColor));
            }
        }
    }

    private void Awake()
    {
        // A HashSet keeps each Hair once even if the same Hair object is listed under several
        // styles, so disableAllHairs touches it once.
        HashSet<Hair> hairObjs = new HashSet<Hair>();
        HairHolder holder;
        for (int h = 0; h < m_hairs.Length; h++)
        {
            holder = m_hairs[h];
            foreach (Hair hair in holder.hair)
            {
                for (int i = 0; i < hair.materials.Length; ++i)
                {
                    //store outside the array so we don't have copies
                    hair.materials[i] = getMaterialInstance(hair.renderer, hair.materials[i]);
                }
                hairObjs.Add(hair);
            }
        }
        // Must be filled before changeHairStyle runs below, since disableAllHairs walks this
        // array.
        m_hairObjects = hairObjs.ToArray();

        //store materials outside array to avoid copy.
        m_skinMaterial = getMaterialInstance(m_avatarRenderer, m_skinMaterial);
        for (int i = 0; i < m_uniformTopMaterials.Length; ++i)
        {
            m_uniformTopMaterials[i] = getMaterialInstance(m_avatarRenderer, m_uniformTopMaterials[i]);
        }
        for (int i = 0; i < m_uniformBottomMaterials.Length; ++i)
        {
            m_uniformBottomMaterials[i] = getMaterialInstance(m_avatarRenderer, m_uniformBottomMaterials[i]);
        }
        for (int i = 0; i < m_uniformTopMiddleMaterials.Length; ++i)
        {
            m_uniformTopMiddleMaterials[i] = getMaterialInstance(m_avatarRenderer, m_uniformTopMiddleMaterials[i]);
        }
        for (int i = 0; i < m_uniformBottomMiddleMaterials.Length; ++i)
        {
            m_uniformBottomMiddleMaterials[i] = getMaterialInstance(m_avatarRenderer, m_uniformBottomMiddleMaterials[i]);
        }

        // Apply the serialized starting look only after all materials are swapped to instances;
        // doing it earlier would tint the shared assets. A style the avatar lacks falls back to
        // the first configured one, as the hairStyle setter does.
        if (!changeHairStyle(m_hairStyle))
            changeHairStyle(m_hairs[0].style);
        // changeHairStyle must run first: it sets m_activeHair, which changeHairColor
        // dereferences.
        changeHairColor(getHairColor(m_hairColor));
        changeSkinColor(getSkinColor(m_skinColor));
        changeUniformColor(GameConfiguration.GetUniformColorCode(m_uniformColor));
    }

    /// <summary>
    /// Matches by substring because renderer instances are named after the asset with a suffix; if
    /// no renderer material contains the name, the given material is returned unchanged.
    /// </summary>
    private Material getMaterialInstance(Renderer renderer, Material m)
    {
        // Reading Renderer.materials makes the renderer hold its own copies of its materials,
        // which is what the returned instances refer to.
        foreach (var mat in renderer.materials)
        {
            if (mat.name.Contains(m.name))
            {
                return mat;
            }
        }
        return m;
    }

    /// <summary>
    /// Disables all hairs.
    /// </summary>
    private void disableAllHairs()
    {
        foreach (Hair h in m_hairObjects)
        {
            h.renderer.enabled = false;
        }
    }

    /// <summary>
    /// Enables the hair style that represents the given enum.
    /// </summary>
    /// <param name="style"></param>
    /// <returns>Returns true if the hair style is available and has been changed succesfully. Returns false if the hair style is not available and has not been changed.</returns>
    private bool changeHairStyle(HairStyles style)
    {
        //Enable the correct list
        disableAllHairs();

        // The new style's materials are tinted with the current hair colour, so switching style
        // keeps the colour.
        Color c = getHairColor(m_hairColor);
        //enable only this one
        foreach (HairHolder holder in m_hairs)
        {
            if (holder.style == style)
            {
                foreach (Hair hair in holder.hair)
                {
                    hair.renderer.enabled = true;
                    //set the color
                    foreach (var mat in hair.materials)
                    {
                        mat.color = c;
                    }
                }
                //set as active
                m_activeHair = holder;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Changes the hair color without changing the hair models/style.
    /// Does not change the hair color configuration because changing the hair style causes the color to change.
    /// </summary>
    private void changeHairColor(Color color)
    {
        // Requires that changeHairStyle has succeeded at least once; m_activeHair is null until
        // then.
        foreach (var hair in m_activeHair.hair)
        {
            foreach (var mat in hair.materials)
            {
                mat.color = color;
            }
        }
    }

    /// <summary>
    /// Change the skin color without changing anything else.
    /// </summary>
    private void changeSkinColor(Color color)
    {
        m_skinMaterial.color = color;
    }

    /// <summary>
    /// Changes the uniform color without changing anything else.
    /// </summary>
    private void changeUniformColor(float[] values)
    {
        Color topColor = new Color(values[0], values[1], values[2]);
        Color bottomColor = new Color(values[3], values[4], values[5]);

        foreach (var m in m_uniformTopMaterials)
        {
            m.color = topColor;
        }

        foreach (var m in m_uniformBottomMaterials)
        {
            m.color = bottomColor;
        }

        // Middle parts are the main colour scaled per channel; e.g. top (0.5, 0.4, 0.2) with
        // multiplier 0.8 gives (0.4, 0.32, 0.16). Alpha stays at 1.
        Color topMiddle = new Color(topColor.r * m_topMiddleMultiplier, topColor.g * m_topMiddleMultiplier, topColor.b * m_topMiddleMultiplier);
        foreach (var m in m_uniformTopMiddleMaterials)
        {
            m.color = topMiddle;
        }

        Color bottomMiddle = new Color(bottomColor.r * m_bottomMiddleMultiplier, bottomColor.g * m_bottomMiddleMultiplier, bottomColor.b * m_bottomMiddleMultiplier);
        foreach (var m in m_uniformBottomMiddleMaterials)
        {
            m.color = bottomMiddle;
        }
    }
}
