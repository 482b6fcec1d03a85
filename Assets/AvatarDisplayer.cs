/*
 * Loads one prefab per AvatarTypes name from the Resources folder under "Prefabs/", places each
 * instance at this object's origin and keeps one of them enabled as the active avatar. Type
 * switches and the hair, skin and uniform setters act on the active avatar's CustomizableAvatar,
 * while a FreeRenderToTexture camera, disabled at start, supplies the preview texture. Awake must
 * run before any setter, because it fills the lookup table and picks the first type as active.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using INVITE.Configuration;

public class AvatarDisplayer : MonoBehaviour
{
	private const string AVATAR_PREFABS_PATH = "Prefabs/";

	[SerializeField]
	private FreeRenderToTexture m_avatarCamera;

	/// <summary>
	/// Keyed by enum member name, the same string type.ToString() yields, so every defined
	/// AvatarTypes value has an entry after Awake.
	/// </summary>
	private Dictionary<string , AvatarDef> m_loadedAvatars;
	private AvatarDef m_activeAvatar;

	private class AvatarDef
	{
		public readonly string Name;
		public readonly GameObject Avatar;
		public readonly CustomizableAvatar Customizer;

		public AvatarDef(string name , GameObject avatar)
		{
			Name = name;
			Avatar = avatar;

			// GetComponent returns null when the prefab lacks CustomizableAvatar, so every prefab
			// needs one for the setters to work.
			Customizer = Avatar.GetComponent<CustomizableAvatar>();
		}

		public bool enable
		{
			get { return Avatar.active; }
			set { Avatar.SetActiveRecursively(value); }
		}
	}

	private void Awake()
	{
		m_avatarCamera.gameObject.SetActiveRecursively(false);
		SetPreviewTextureSize(100 , 100);

		m_loadedAvatars = new Dictionary<string , AvatarDef>();
		m_activeAvatar = null;
		string[] TypeNames = Enum.GetNames(typeof(AvatarTypes));


		foreach(string t in TypeNames)
		{
			GameObject prefab = Resources.Load(AVATAR_PREFABS_PATH + t) as GameObject;
			GameObject avatar = Instantiate(prefab) as GameObject;

			avatar.name = t;
			avatar.transform.parent = transform;
			avatar.transform.localPosition = Vector3.zero;
			avatar.transform.localRotation = Quaternion.identity;
			avatar.transform.localScale = Vector3.one;

			AvatarDef def = new AvatarDef(t , avatar);
			// Only the first loaded type starts enabled; each later one is switched off as it is
			// created.
			def.enable = (m_activeAvatar == null);
			if(m_activeAvatar == null)
			{
				m_activeAvatar = def;
			}

			m_loadedAvatars[t] = def;
		}
	}

	public void SetPreviewTextureSize(int width , int height)
	{
		m_avatarCamera.SetTextureSize(width , height);
	}

	public void enablePreview(bool enable)
	{
		m_avatarCamera.gameObject.SetActiveRecursively(enable);
	}

	public Texture PreviewTexture
	{
		get
		{
			return m_avatarCamera.RenderTexture;
		}
	}

	public void SetAvatarType(AvatarTypes type)
	{
		string asString = type.ToString();
		// Asking for the type already shown returns early, so it is not disabled and re-enabled.
		if(m_activeAvatar.Name == asString)
		{
			return;
		}

		m_activeAvatar.enable = false;

		m_activeAvatar = m_loadedAvatars[asString];
		m_activeAvatar.enable = true;
	}

	public void SetAvatarHairStyle(HairStyles style)
	{
		m_activeAvatar.Customizer.hairStyle = style;
	}

	public HairStyles[] GetHairStylesOptions(AvatarTypes type)
	{
		return m_loadedAvatars[type.ToString()].Customizer.AvailableHairOptions;
	}

	public void SetAvatarHairColor(HairColors color)
	{
		m_activeAvatar.Customizer.hairColor = color;
	}

	public void SetAvatarSkinColor(SkinColors color)
	{
		m_activeAvatar.Customizer.skinColor = color;
	}

	public void SetAvatarUniform(UniformColors color)
	{
		m_activeAvatar.Customizer.uniformColor = color;
	}

}
