/*
 * Holds the chosen look of an avatar: tag name colour, avatar type, hair style and colour, skin
 * colour and uniform colour, each paired with a boolean flag. The parameterless constructor sets
 * fixed defaults with every flag off. The copy constructor duplicates all twelve values, and
 * isEqual compares appearance only.
 */
namespace INVITE.Configuration{
	[System.Serializable]
	public class AvatarConfiguraton 
	{
		public AvatarConfiguraton()
		{
			TagnameColor = TagNameColors.Green;
			RandomTagnameColor = false;
			
			AvatarType = AvatarTypes.MaleAvatar1;
			AvatarTypeDefinedByPlayer = false;
			
			HairStyle = HairStyles.Bald;
			RandomHairStyle = false;
			
			HairColor = HairColors.Blonde;
			RandomHairColor = false;
			
			SkinColor = SkinColors.White;
			RandomSkinColor = false;
			
			UniformColor = UniformColors.Blue;
			RandomUniformColor = false;
		}
		
		/// <summary>
		/// Copies each of the twelve members from other one by one; other must not be null, since
		/// its members are read without a check.
		/// </summary>
		public AvatarConfiguraton(AvatarConfiguraton other)
		{
			TagnameColor = other.TagnameColor;
			RandomTagnameColor = other.RandomTagnameColor;
			
			AvatarType = other.AvatarType;
			AvatarTypeDefinedByPlayer = other.AvatarTypeDefinedByPlayer;
			
			HairStyle = other.HairStyle;
			RandomHairStyle = other.RandomHairStyle;
			
			HairColor = other.HairColor;
			RandomHairColor = other.RandomHairColor;
			
			SkinColor = other.SkinColor;
			RandomSkinColor = other.RandomSkinColor;
			
			UniformColor = other.UniformColor;
			RandomUniformColor = other.RandomUniformColor;
		}
		
		#region properties
		public TagNameColors TagnameColor
		{
			get;
			set;
		}
		
		public AvatarTypes AvatarType
		{
			get;
			set;
		}
		
		public bool AvatarTypeDefinedByPlayer
		{
			get;
			set;
		}
		
		public HairStyles HairStyle
		{
			get;
			set;
		}
		
		public HairColors HairColor
		{
			get;
			set;
		}
		
		public SkinColors SkinColor
		{
			get;
			set;
		}
		
		public UniformColors UniformColor
		{
			get;
			set;
		}
		#endregion
		
		#region utils methods
		/// <summary>
		/// Compares only the six appearance values and ignores the five Random flags and
		/// AvatarTypeDefinedByPlayer, so two configurations that differ only in those flags count
		/// as equal; other must not be null.
		/// </summary>
		public bool isEqual(AvatarConfiguraton other)
		{			
			return (this.TagnameColor == other.TagnameColor &&
			        this.HairColor == other.HairColor &&
			        this.SkinColor == other.SkinColor &&
			        this.UniformColor == other.UniformColor &&
			        this.HairStyle == other.HairStyle &&
			        this.AvatarType == other.AvatarType);
		}
		#endregion
		
		//tag name color
		public bool RandomTagnameColor;
		
		//hair style
		public bool RandomHairStyle;
		
		//hair color
		public bool RandomHairColor;
		
		//skin color
		public bool RandomSkinColor;
		
		//uniform color
		public bool RandomUniformColor;
	}
}
