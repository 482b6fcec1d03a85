/*
 * Holds a game session's setup: enumerations for the game's choices, the root GameConfiguration
 * with its teams and players, and per-team and per-player settings. GameConfiguration keeps two
 * parallel lists, teams and gold-per-wood ratios by finishing place, and the NrTeams setter grows
 * or shrinks both together so their lengths match. Player counts are pushed into every team
 * through TeamConfiguration.SetNumberOfPlayers, and new teams are built with the first team's
 * current player count. Static helpers turn colour enums into normalized RGB arrays and list enum
 * names for UI pickers. The configuration is saved to and loaded from XML files with
 * XmlSerializer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using INVITE.Serialization;

namespace INVITE.Configuration
{
    #region Enumerations

    /// <summary>
    /// None of the enums in this file assign explicit values, so their members are numbered 0, 1, 2
    /// and so on in declaration order; inserting or reordering members changes the integer each
    /// name stands for.
    /// </summary>
    public enum IslandLeaveTime
    {
        AtRaftCompletion,
        AtEruption,
        ByVote
    }

    /// <summary>
    /// Setting GameConfiguration.DistributionFunction always resets the rule to Automatic, so code
    /// that sets both must set the function first.
    /// </summary>
    public enum RaftRewardDistributionRule
    {
        Automatic,
        VoteForBonusMethod, 
        VoteForBonusLeader,
        VoteForBonusHierarchyByGold,
        VoteForBonusHierarchyByWood,
        VoteForBonusHierarchyByPopularity
    } ;

    /// <summary>
    /// Exposed through GameConfiguration.DistributionFunction and listed for the UI by
    /// GetDistributionFunctions.
    /// </summary>
    public enum RaftRewardDistributionFunction { Egalitarian, AccordingToEffort } 
    
    public enum PlayerAbandonRule
    {
        VoteToAbandonDemoc,
        VoteToAbandonAuth,
        VoteToAbandonHiarchyByGold,
        VoteToAbandonHiarchyByWood,
        VoteToAbandonHiarchyByPopularity
    }
    
    /// <summary>
    /// Held by GameConfiguration.TypeOfPrize.
    /// </summary>
    public enum TypeOfPrice { Fixed, Relative }

    /// <summary>
    /// PlayerConfiguration.DllName turns this into a label: the first two members get fixed text,
    /// and AgentControler and XBOX360 both fall to the agent label.
    /// </summary>
    public enum ControlerType {  HumanControler, SimulatedControler, AgentControler, XBOX360 }

    /// <summary>
    /// Every member has a case in GetSkinColorCode, so each one maps to a non-zero colour.
    /// </summary>
    public enum SkinColors { White, PinkishWhite, Yellow, DarkWhite, SunburntWhite, Black, PitchBlack }
    public enum TagNameColors{ Green, Red, Blue, Yellow }
    /// <summary>
    /// Every member has a case in GetUniformColorCode, which returns two RGB triples for each.
    /// </summary>
    public enum UniformColors
    {
        Blue,
        Red,
        Green,
        Yellow, 
        Turquoise, 
        Pink, 
        White, 
        Black, 
        Orange, 
        Purple, 
        DarkBlue,
        Maroon,
        DarkGreen, 
        Blue_Gold, 
        Red_Green,
	    Purple_Yellow
    }
    public enum HairColors { Blonde, Brown, Gray, Black, Redhead }
    public enum HairStyles { Bald, Hair1, Hair2, Hair3 }    
    public enum AvatarTypes {MaleAvatar1, FemaleAvatar1, AndrogenousAvatar1}
    #endregion

    /// <summary>
    /// Root of the session configuration; team and finishing-place lists stay the same length as
    /// long as teams are added and removed through NrTeams and RemoveTeam.
    /// </summary>
    [Serializable]
    public sealed class GameConfiguration : ImprovedXMLSerializable
    {
        #region Consts 

        public static string GAME_ID = "GAME_0";

        /// <summary>
        /// Used by init and by createTeam whenever the teams do not share one priming message.
        /// </summary>
        private const string DEFAULT_PRIMING = "";

        // name for the standard (original) version of the minigame
        private const string STANDARD_MINIGAME = "StandardMiniGame";

        // namespace and files names
        public const string MINIGAMES_NAMESPACE = "MiniGames.";
        /// <summary>
        /// Relative path, so GetMiniGameDlls resolves it against the process's current working
        /// directory.
        /// </summary>
        public const string MINIGAMES_FOLDER = "MiniGames/";

        #endregion

        #region members

        // player time per day
        [SerializeField]
        private int m_playerTimePerDay;

        // initial resource values
        [SerializeField]
        private int m_initTeamGold;
        [SerializeField]
        private int m_initWoodRaft;
        [SerializeField]
        private int m_maxWoodRaft;

        // raft completion
        [SerializeField]
        private int m_woodRequiredForRaftCompletion;

        // distribution method
        [SerializeField]
        private RaftRewardDistributionFunction m_distributionFunction;

        // Number of rematches until eruption
        [SerializeField]
        private int m_nrRematches;

        // days until eruption
        [SerializeField]
        private int m_daysUntilEruption;

        [SerializeField]
        private int m_unitsOfWoodFitPlayer;

        // teams configuration
        [SerializeField]
        private List<TeamConfiguration> m_teams = new List<TeamConfiguration>();

        // gold per wood per team finishing place
        [SerializeField]
        private List<float> m_goldPerWood = new List<float>();

        #endregion
        
        #region Constructors
        
        /// <summary>
        /// Builds an empty configuration with zero teams and players; XmlSerializer needs this
        /// public parameterless constructor to create instances when loading.
        /// </summary>
        public GameConfiguration()
        {
            init(0, 0);
        }

        /// <summary>
        /// Negative counts are clamped to zero before init runs, e.g. (-2, 3) yields no teams.
        /// </summary>
        public GameConfiguration(int numTeams, int playersPerTeam)
        {
            init(numTeams < 0 ? 0 : numTeams, playersPerTeam < 0 ? 0 : playersPerTeam);
        }

        /// <summary>
        /// Field initializers have already created the team and gold-per-wood lists when this runs,
        /// so the property setters below can use them.
        /// </summary>
        private void init(int numTeams, int playersPerTeam)
        {
            // Teams must exist before NrPlayers is set, since that setter only reaches existing
            // teams; the new teams start with NrPlayers players, which is 0 while there are no
            // teams. For (2, 3): two empty teams "Team 1" and "Team 2" are added with ratios [0,
            // 0], then each gets three players.
            NrTeams = numTeams;
            NrPlayers = playersPerTeam;

            // Reaches only the teams just created; teams added later get their message through
            // createTeam.
            SetGlobalPrimingMessage(GameConfiguration.DEFAULT_PRIMING);

            MiniGame = STANDARD_MINIGAME;

            InitWoodRaft = 0;
            InitTeamGold = 0;

            // Defaults: an empty raft, no starting gold, 10 wood to finish a raft and 1 unit of
            // wood and gold per time unit.
            WoodRequiredForRaftCompletion = 10;

            WoodPerTimeUnit = 1;
            GoldPerTimeUnit = 1;
        }

        #endregion

        #region UI presentation strings and aux methods

        /// <summary>
        /// Returns three floats in the 0..1 range, red, green and blue, by dividing byte values by
        /// 255; White gives 255/255 = 1.0, 190/255 ≈ 0.745 and 119/255 ≈ 0.467. A value outside the
        /// enum hits the default case and returns black (0, 0, 0).
        /// </summary>
        public static float[] GetSkinColorCode(SkinColors color)
        {
            float[] colorCounters = new float[3];
            switch (color)
            {
                case SkinColors.White:
                    colorCounters[0] = 255;    // Red
                    colorCounters[1] = 190;    // Green
                    colorCounters[2] = 119;    // Blue
                    break;
                case SkinColors.Yellow:
                    colorCounters[0] = 200;    // Red
                    colorCounters[1] = 189;    // Green
                    colorCounters[2] = 120;    // Blue
                    break;
                case SkinColors.Black:
                    colorCounters[0] = 118;    // Red
                    colorCounters[1] = 55;    // Green
                    colorCounters[2] = 9;    // Blue
                    break;
                case SkinColors.DarkWhite:
                    colorCounters[0] = 175;    // Red
                    colorCounters[1] = 130;    // Green
                    colorCounters[2] = 81;    // Blue
                    break;
                case SkinColors.PinkishWhite:
                    colorCounters[0] = 255;    // Red
                    colorCounters[1] = 195;    // Green
                    colorCounters[2] = 170;    // Blue
                    break;
                case SkinColors.PitchBlack:
                    colorCounters[0] = 25;    // Red
                    colorCounters[1] = 11;    // Green
                    colorCounters[2] = 1;    // Blue
                    break;
                case SkinColors.SunburntWhite:
                    colorCounters[0] = 219;    // Red
                    colorCounters[1] = 112;    // Green
                    colorCounters[2] = 72;    // Blue
                    break;
                default:
                    break;
            }

            // Normalization
            colorCounters[0] = colorCounters[0] / 255;
            colorCounters[1] = colorCounters[1] / 255;
            colorCounters[2] = colorCounters[2] / 255;

            return colorCounters;
        }

        /*
         * Returns the normalized color codification due to the enum. 
         */
        public static float[] GetTagNamesColorCode(TagNameColors color)
        {
            // Same layout as GetSkinColorCode: three normalized channels, and all zeros for a
            // value with no case.
            float[] colorCounters = new float[3];

            switch (color)
            {
                // Green
                case TagNameColors.Green:
                    colorCounters[0] = 0;
                    colorCounters[1] = 255;
                    colorCounters[2] = 0;
                    break;
                // Red
                case TagNameColors.Red:
                    colorCounters[0] = 255;
                    colorCounters[1] = 0;
                    colorCounters[2] = 0;
                    break;
                // Blue
                case TagNameColors.Blue:
                    colorCounters[0] = 0;
                    colorCounters[1] = 0;
                    colorCounters[2] = 255;
                    break;
                // Yellow
                case TagNameColors.Yellow:
                    colorCounters[0] = 255;
                    colorCounters[1] = 255;
                    colorCounters[2] = 0;
                    break;
                default:
                    break;
            }

            // Normalization
            colorCounters[0] = colorCounters[0] / 255;
            colorCounters[1] = colorCounters[1] / 255;
            colorCounters[2] = colorCounters[2] / 255;

            return colorCounters;
        }

        /// <summary>
        /// Returns six normalized floats: indices 0 to 2 are the first RGB triple and 3 to 5 the
        /// second. Red gives (1, 0, 0) then (155/255 ≈ 0.608, 0, 0).
        /// </summary>
        public static float[] GetUniformColorCode(UniformColors color)
        {
            // Six slots instead of three, so callers must read the result as two colours, not one.
            float[] colorCounters = new float[6];

            switch (color)
            {
                case UniformColors.Yellow:
                    colorCounters[0] = 255;    // Red
                    colorCounters[1] = 255;    // Green
                    colorCounters[2] = 0;    // Blue
                    colorCounters[3] = 155;    // Red
                    colorCounters[4] = 155;    // Green
                    colorCounters[5] = 0;    // Blue
                    break;
                case UniformColors.White:
                    colorCounters[0] = 255;    // Red
                    colorCounters[1] = 255;    // Green
                    colorCounters[2] = 255;    // Blue
                    colorCounters[3] = 155;    // Red
                    colorCounters[4] = 155;    // Green
                    colorCounters[5] = 155;    // Blue
                    break;
                case UniformColors.Turquoise:
                    colorCounters[0] = 0;    // Red
                    colorCounters[1] = 255;    // Green
                    colorCounters[2] = 255;    // Blue
                    colorCounters[3] = 0;    // Red
                    colorCounters[4] = 155;    // Green
                    colorCounters[5] = 155;    // Blue
                    break;
                case UniformColors.Red:
                    colorCounters[0] = 255;    // Red
                    colorCounters[1] = 0;    // Green
                    colorCounters[2] = 0;    // Blue
                    colorCounters[3] = 155;    // Red
                    colorCounters[4] = 0;    // Green
                    colorCounters[5] = 0;    // Blue
                    break;
                case UniformColors.Pink:
                    colorCounters[0] = 255;    // Red
                    colorCounters[1] = 0;    // Green
                    colorCounters[2] = 255;    // Blue
                    colorCounters[3] = 155;    // Red
                    colorCounters[4] = 0;    // Green
                    colorCounters[5] = 155;    // Blue
                    break;
                case UniformColors.Green:
                    colorCounters[0] = 0;    // Red
                    colorCounters[1] = 255;    // Green
                    colorCounters[2] = 0;    // Blue
                    colorCounters[3] = 0;    // Red
                    colorCounters[4] = 155;    // Green
                    colorCounters[5] = 0;    // Blue
                    break;
                case UniformColors.DarkGreen:
                    colorCounters[0] = 1;    // Red
                    colorCounters[1] = 50;    // Green
                    colorCounters[2] = 2;    // Blue
                    colorCounters[3] = 0;    // Red
                    colorCounters[4] = 155;    // Green
                    colorCounters[5] = 1;    // Blue
                    break;
                case UniformColors.Blue:
                    colorCounters[0] = 0;    // Red
                    colorCounters[1] = 0;    // Green
                    colorCounters[2] = 255;    // Blue
                    colorCounters[3] = 0;    // Red
                    colorCounters[4] = 0;    // Green
                    colorCounters[5] = 155;    // Blue
                    break;
                case UniformColors.DarkBlue:
                    colorCounters[0] = 1;    // Red
                    colorCounters[1] = 2;    // Green
                    colorCounters[2] = 50;    // Blue
                    colorCounters[3] = 0;    // Red
                    colorCounters[4] = 1;    // Green
                    colorCounters[5] = 155;    // Blue
                    break;
                case UniformColors.Black:
                    colorCounters[0] = 50;    // Red
                    colorCounters[1] = 50;    // Green
                    colorCounters[2] = 50;    // Blue
                    colorCounters[3] = 100;    // Red
                    colorCounters[4] = 100;    // Green
                    colorCounters[5] = 100;    // Blue
                    break;
                case UniformColors.Orange:
                    colorCounters[0] = 201;    // Red
                    colorCounters[1] = 102;    // Green
                    colorCounters[2] = 1;    // Blue
                    colorCounters[3] = 78;    // Red
                    colorCounters[4] = 40;    // Green
                    colorCounters[5] = 1;    // Blue
                    break;
                case UniformColors.Purple:
                    colorCounters[0] = 154;    // Red
                    colorCounters[1] = 52;    // Green
                    colorCounters[2] = 151;    // Blue
                    colorCounters[3] = 60;    // Red
                    colorCounters[4] = 20;    // Green
                    colorCounters[5] = 58;    // Blue
                    break;
                case UniformColors.Maroon:
                    colorCounters[0] = 126;    // Red
                    colorCounters[1] = 3;    // Green
                    colorCounters[2] = 32;    // Blue
                    colorCounters[3] = 49;    // Red
                    colorCounters[4] = 1;    // Green
                    colorCounters[5] = 12;    // Blue
                    break;
                case UniformColors.Blue_Gold:
                    colorCounters[0] = 0;    // Red
                    colorCounters[1] = 40;    // Green
                    colorCounters[2] = 85;    // Blue
                    colorCounters[3] = 201;    // Red
                    colorCounters[4] = 151;    // Green
                    colorCounters[5] = 0;    // Blue
                    break;
                case UniformColors.Red_Green:
                    colorCounters[0] = 255;    // Red
                    colorCounters[1] = 0;    // Green
                    colorCounters[2] = 0;    // Blue
                    colorCounters[3] = 0;    // Red
                    colorCounters[4] = 155;    // Green
                    colorCounters[5] = 0;    // Blue
                    break;
                case UniformColors.Purple_Yellow:
                    colorCounters[0] = 220;    // Red
                    colorCounters[1] = 200;    // Green
                    colorCounters[2] = 0;    // Blue
                    colorCounters[3] = 154;    // Red
                    colorCounters[4] = 52;    // Green
                    colorCounters[5] = 151;    // Blue
                    break;
                // Only an undefined value lands here, and then all six channels stay 0.
                default:
                    break;
            }

            // Normalization
            colorCounters[0] = colorCounters[0] / 255;
            colorCounters[1] = colorCounters[1] / 255;
            colorCounters[2] = colorCounters[2] / 255;
            colorCounters[3] = colorCounters[3] / 255;
            colorCounters[4] = colorCounters[4] / 255;
            colorCounters[5] = colorCounters[5] / 255;
            return colorCounters;
        }

        /// <summary>
        /// Same three-channel layout as the skin and tag-name helpers; Black is the only entry that
        /// is zero on every channel.
        /// </summary>
        public static float[] GetHairColorCode(HairColors color)
        {
            float[] colorCounters = new float[3];

            switch (color)
            {
                case HairColors.Black:
                    colorCounters[0] = 0;    // Red
                    colorCounters[1] = 0;    // Green
                    colorCounters[2] = 0;    // Blue
                    break;
                case HairColors.Blonde:
                    colorCounters[0] = 209;    // Red
                    colorCounters[1] = 213;    // Green
                    colorCounters[2] = 59;    // Blue
                    break;
                case HairColors.Brown:
                    colorCounters[0] = 91;    // Red
                    colorCounters[1] = 40;    // Green
                    colorCounters[2] = 4;    // Blue
                    break;
                case HairColors.Gray:
                    colorCounters[0] = 204;
                    colorCounters[1] = 204;
                    colorCounters[2] = 204;
                    break;
                case HairColors.Redhead:
                    colorCounters[0] = 255;
                    colorCounters[1] = 0;
                    colorCounters[2] = 0;
                    break;
                default:
                    break;
            }

            // Normalization
            colorCounters[0] = colorCounters[0] / 255;
            colorCounters[1] = colorCounters[1] / 255;
            colorCounters[2] = colorCounters[2] / 255;

            return colorCounters;
        }

        /// <summary>
        /// Enum.GetNames orders names by underlying value, and these enums use the default 0..n-1
        /// numbering, so a name's index in the array equals the enum's integer value; the getters
        /// below work the same way for their enums.
        /// </summary>
        public static string[] GetHairColors()
        {
            return Enum.GetNames(typeof(HairColors));
        }
        public static string[] GetSkinColors()
        {
            return Enum.GetNames(typeof(SkinColors));
        }
        public static string[] GetUniformColors()
        {
            return Enum.GetNames(typeof(UniformColors));
        }

        public static string[] GetTagnameColors()
        {
            return Enum.GetNames(typeof(TagNameColors));
        }

        public static string[] GetHairStyles()
        {
            return Enum.GetNames(typeof(HairStyles));
        }

        public static string[] GetAvatarTypes()
        {
            return Enum.GetNames(typeof(AvatarTypes));
        }
        public static string[] GetDistributionFunctions()
        {
            return Enum.GetNames(typeof(RaftRewardDistributionFunction));
        }

        public static string[] GetDistributionRules()
        {
            return Enum.GetNames(typeof(RaftRewardDistributionRule));
        }
        public static string[] GetIslandLeaveTimes()
        {
            return Enum.GetNames(typeof(IslandLeaveTime));
        }

        public static string[] GetAbandonmentRules()
        {
            return Enum.GetNames(typeof(PlayerAbandonRule));
        }
        /// <summary>
        /// returns the full paths of all dll's found in the subtree under MINIGAMES_FOLDER
        /// (an empty list if the folder can't be read)
        /// </summary>
        /// <returns></returns>
        public static string[] GetMiniGameDlls()
        {
            // Both locals start as null; the try or the catch always assigns the list before it is
            // returned.
            string[] files = null;
            List<string> list = null;

            try
            {
                // add the paths of the subtree begining at: MINIGAMES_FOLDER
                files = Directory.GetFiles(Path.GetFullPath(MINIGAMES_FOLDER), "*.dll", SearchOption.AllDirectories);
                // Directory.GetFiles already returns full paths because it is given the full
                // folder path.
                list = new List<string>(files);
            }
            catch (Exception)
            {
                // Any failure, such as a missing folder or denied access, gives an empty result
                // rather than an exception.
                list = new List<string>();
            }

            return list.ToArray();
        }
        #endregion
        #region Serialization
        /// <summary>
        /// Opens the file read-only while letting other readers share it, and casts the
        /// deserialized root back to GameConfiguration.
        /// </summary>
        public static GameConfiguration FromXMLFile(string fileName)
        {
            // A missing file or invalid XML throws; the stream is closed either way.
            Stream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);

            // XmlSerializer rebuilds the object through the public parameterless constructor and
            // then assigns the public read/write members it finds in the XML.
            XmlSerializer serializer = new XmlSerializer(typeof(GameConfiguration));

            try
            {
                return (GameConfiguration)serializer.Deserialize(stream);
            }
            finally
            {
                stream.Close();
            }
        }

        /// <summary>
        /// Writes this configuration as UTF-8 XML, replacing any existing file of that name.
        /// </summary>
        public void Serialize(string fileName)
        {
            // FileMode.Create truncates an existing file, so a failure partway through leaves a
            // partial file behind.
            Stream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Write);

            TextWriter writer = new StreamWriter(stream, Encoding.UTF8);

            XmlSerializer serializer = new XmlSerializer(typeof(GameConfiguration));

            // Serialize flushes the XML writer it puts over this writer, and with it the buffered
            // text, so closing the stream afterwards loses nothing.
            serializer.Serialize(writer, this);

            stream.Close();
        }

        #endregion

        #region Properties etc.
        public string Level { get; set; }
        /// <summary>
        /// Unsigned, so unlike the int settings below it needs no clamping; init sets this and
        /// GoldPerTimeUnit to 1.
        /// </summary>
        public uint WoodPerTimeUnit { get; set; }
        public uint GoldPerTimeUnit { get; set; }

        /// <summary>
        /// true iff the max wood is to be used
        /// NOTICE: MaxWoodRaft may still have a value even if its not to be used
        /// this is a mere helper for UI use.
        /// </summary>
        public bool HasMaxWoodRaftDefined { get;set;}


        //=============================================================================
        // PRIMING
        //=============================================================================

        #region priming

        public bool IsGlobalPrimingMessage
        {
            // True when all non-null messages match: with no teams, or with teams whose messages
            // are all equal. String != compares contents, so equal text held in different string
            // instances still counts as the same.
            get
            {
                string firstMessage = null;

                foreach (TeamConfiguration team in m_teams)
                {
                    if (firstMessage == null)
                    {
                        // A null message on the first team leaves firstMessage null, so the
                        // comparison starts again from the next team.
                        firstMessage = team.PrimingMessage;
                    }
                    else if (firstMessage != team.PrimingMessage)
                    {
                        // The first team whose message differs from the reference makes the
                        // messages per-team rather than global.
                        return false;
                    }
                }

                // Reaching here means no mismatch was found, which includes the case with zero
                // teams.
                return true;
            }
        }

        /// <summary>
        /// Overwrites every existing team's message, which makes IsGlobalPrimingMessage true
        /// afterwards.
        /// </summary>
        public void SetGlobalPrimingMessage(string value)
        {
            foreach (TeamConfiguration team in m_teams)
            {
                team.PrimingMessage = value;
            }
        }

        // number of ticks that the priming messages stay on screen
        public int PrimingMessageTime { get; set; }

        // priming tag name
        public string PrimingTag { get; set; }
        #endregion

        //=================================================================================
        // MINIGAME
        //=================================================================================
        #region Minigame
        public string MiniGame { get; set; }
        #endregion
        //=================================================================================
        // TEAMS CONFIGURATION
        //=================================================================================
        #region Teams configuration

        public int NrTeams
        {
            // The team list is the only record of the team count; no separate counter is kept.
            get
            {
                return m_teams.Count;
            }
            set
            {
                // A negative count is treated as zero, which removes every team.
                value = value < 0 ? 0 : value;

                if (m_teams.Count == value)
                {
                    return;
                }

                // Growing appends teams one at a time, each with a default ratio of 0 for its new
                // finishing place, so the two lists keep equal lengths.
                if (m_teams.Count < value)
                {
                    do
                    {
                        // The new team is numbered from the count before it is added, so going
                        // from 2 to 4 teams adds "Team 3" and then "Team 4". Each new team gets
                        // NrPlayers players, read from the first team.
                        m_teams.Add(createTeam(m_teams.Count + 1, NrPlayers));
                        m_goldPerWood.Add(0);
                    }
                    while (
                        m_teams.Count != value);

                    return;
                }

                // Shrinking drops teams and places from the end: going from 5 to 3 gives count 2,
                // and RemoveRange(3, 2) removes indices 3 and 4 from both lists.
                int count = m_teams.Count - value;

                m_teams.RemoveRange(value, count);
                m_goldPerWood.RemoveRange(value, count);
            }
        }

        /// <summary>
        /// Only indices 0 to NrTeams-1 are valid; anything else throws IndexOutOfRangeException.
        /// </summary>
        public TeamConfiguration GetTeam(int teamIndex)
        {
            if (teamIndex < 0 || teamIndex >= m_teams.Count)
            {
                throw new IndexOutOfRangeException();
            }

            return m_teams[teamIndex];
        }

        public IEnumerable<TeamConfiguration> Teams
        {
            get
            {
                // Returns the internal list itself, not a copy, so changes made to the teams it
                // yields affect this configuration.
                return m_teams; 
            }
        }

        /// <summary>
        /// Removes the team at the given index but drops the last finishing-place ratio, because
        /// there is one place per team and the highest place number is the one that no longer
        /// exists.
        /// </summary>
        public void RemoveTeam(int teamIndex)
        {
            if (teamIndex < 0 || teamIndex >= m_teams.Count)
            {
                throw new IndexOutOfRangeException();
            }

            m_teams.RemoveAt(teamIndex);

            m_goldPerWood.RemoveAt(m_goldPerWood.Count - 1);
        }

        /// <summary>
        /// The new team's name comes from teamNum, and its player names are built from that team
        /// name.
        /// </summary>
        private TeamConfiguration createTeam(int teamNum, int numPlayers)
        {
            // Under a global message the new team copies it, so the message stays global.
            return new TeamConfiguration("Team " + teamNum, numPlayers, IsGlobalPrimingMessage && m_teams.Count > 0 ? m_teams[0].PrimingMessage : DEFAULT_PRIMING);
        }

        #endregion

        //=================================================================================
        // PLAYERS CONFIGURATION
        //=================================================================================
        #region Players configuration

        public int NrPlayers
        {
             // Reads the count from the first team only, on the assumption that every team has the
             // same size; with no teams it returns 0.
             get
             {
                 return m_teams.Count > 0 ? m_teams[0].Players.Count : 0;
             }
             // Applies the clamped count to every existing team; with no teams it has no effect,
             // so a later NrTeams increase uses the first team's size or 0.
             set
             {
                 value = value < 0 ? 0 : value;

                 foreach (TeamConfiguration team in m_teams)
                 {
                     team.SetNumberOfPlayers(value);
                 }
             }
        }

        /// <summary>
        /// Iterates lazily, team by team in list order, so the players of team 1 come before those
        /// of team 2; changing the teams while it is being iterated throws.
        /// </summary>
        public IEnumerable<PlayerConfiguration> Players
        {
            get
            {
                foreach (TeamConfiguration team in m_teams)
                {
                    foreach (PlayerConfiguration player in team.Players)
                    {
                        yield return player;
                    }
                }
            }
        }


        #endregion

        //=================================================================================
        // TIME AND DAYS
        //=================================================================================

        #region Time and days

        public int NumberDaysUntilEruption
        {
            get
            {
                return m_daysUntilEruption;
            }
            set
            {
                // Like the other int settings here, negatives are stored as 0, e.g. -3 becomes 0.
                m_daysUntilEruption = value < 0 ? 0 : value;
            }
        }

        public int PlayerTimePerDay
        {
            get
            {
                return m_playerTimePerDay;
            }
            set
            {
                // Clamped to zero or more; no upper limit is applied.
                m_playerTimePerDay = value < 0 ? 0 : value;
            }
        }

        #endregion

        //=================================================================================
        // RESOURCES
        //=================================================================================

        #region Resources
        public string PrivateResourceName { get; set; }

        public int InitTeamGold
        {
            get
            {
                return m_initTeamGold;
            }
            set
            {
                // Negative starting gold is stored as 0.
                m_initTeamGold = value < 0 ? 0 : value;
            }
        }
        
        public string TeamResourceName { get; set; }

        public int InitWoodRaft
        {
            get
            {
                return m_initWoodRaft;
            }
            set
            {
                // Negative starting wood is stored as 0.
                m_initWoodRaft = value < 0 ? 0 : value;
            }
        }

        public int WoodRequiredForRaftCompletion
        {
            get
            {
                return m_woodRequiredForRaftCompletion;
            }
            set
            {
                // init sets this to 10; zero is allowed.
                m_woodRequiredForRaftCompletion = value < 0 ? 0 : value;
            }
        }


        public int UnitsOfWoodFitPlayer
        {
            get
            {
                return m_unitsOfWoodFitPlayer;
            }
            set
            {
                // Clamped to zero or more, like the other wood settings.
                m_unitsOfWoodFitPlayer = value < 0 ? 0 : value;
            }
        }
        

        public int MaxWoodRaft
        {
            get
            {
                return m_maxWoodRaft;
            }
            set
            {
                // Stored even when HasMaxWoodRaftDefined is false; that flag, not this value, says
                // whether a maximum applies.
                m_maxWoodRaft = value < 0 ? 0 : value;
            }
        }

        #endregion

        //=================================================================================
        // RAFT DISTRIBUTION METHOD
        //=================================================================================

        #region Distribution
        public RaftRewardDistributionRule DistributionRule { get; set; }

        /// <summary>
        /// Backed by a field so the setter can also reset DistributionRule.
        /// </summary>
        public RaftRewardDistributionFunction DistributionFunction
        {
            get
            {
                return m_distributionFunction;
            }
            set
            {
                m_distributionFunction = value;
                // Any assignment here, including one that sets the same function again, discards a
                // vote-based rule chosen earlier.
                DistributionRule = RaftRewardDistributionRule.Automatic;
            }
        }

        //=================================================================================
        // TEAM RANK - FORMULA FRAGMENT
        //=================================================================================

        #region team rank and prizes

        public List<float> GoldPerWood
        {
            get
            {
                // Returns a copy, so editing the returned list does not change the configuration;
                // use SetGoldPerWoodRatioForFinishingPlace instead.
                return new List<float>(m_goldPerWood);
            }
        }

        /// <summary>
        /// finishingPlace is a zero-based list index from 0 to NrTeams-1; any other value makes the
        /// List indexer throw ArgumentOutOfRangeException.
        /// </summary>
        public float GetGoldPerWoodRatioForFinishingPlace(int finishingPlace)
        {
            return m_goldPerWood[finishingPlace];
        }

        public void SetGoldPerWoodRatioForFinishingPlace(int finishingPlace, float value)
        {
            // Writes into the existing slot only; it cannot add places, since places are created
            // by NrTeams.
            m_goldPerWood[finishingPlace] = value;
        }

        /// <summary>
        /// The property spells Prize while its type is TypeOfPrice.
        /// </summary>
        public TypeOfPrice TypeOfPrize { get; set; }

        #endregion
        #endregion

        //=================================================================================
        // DEMOCRATIC VARIABLES
        //=================================================================================

        #region Democratic variables
        public bool AbandomnentPlayerRuleFeedback { get; set; }
        /// <summary>
        /// Chooses among the PlayerAbandonRule options, which the UI lists through
        /// GetAbandonmentRules.
        /// </summary>
        public PlayerAbandonRule AbandonmentRule { get; set; }
        public bool AllowExpressingEmotions { get; set; }
        /// <summary>
        /// Chooses among the IslandLeaveTime options, which the UI lists through
        /// GetIslandLeaveTimes.
        /// </summary>
        public IslandLeaveTime LeavingIslandTime { get; set; }
        #endregion

        //
        // Feedback
        //


        public bool DistributionMethodFeedback { get; set; }
        public bool WinningBonusFeedback { get; set; }
        public bool DaysLeftToEruptionFeedback { get; set; }

        //
        // Tagnames
        //
        public bool Tagnames { get; set; }

        //============================
        // priming configuration
        //============================

        public bool AllowPrimingMessageDurringGame { get; set; }

        /// <summary>
        /// These flags have no logic of their own here; each one just holds an on/off switch for
        /// the named kind of feedback.
        /// </summary>
        public bool PersonalWoodFeedback { get; set; }
        public bool PersonalGoldFeedback { get; set; }

        public bool TeamWoodFeedback { get; set; }
        public bool TeamGoldFeedback { get; set; }
        public bool TeamRaftCompletionFeedback { get; set; }
        public bool TeamRaftVagueFeedback { get; set; }

        public bool OtherTeamsWoodFeedback { get; set; }
        public bool OtherTeamsGoldFeedback { get; set; }
        public bool OtherTeamsRaftFeedback { get; set; }
        public bool OtherTeamsRaftVagueFeedback { get; set; }

        public bool MyTeamRaftVisualFeedback { get; set; }
        public bool OtherTeamsRaftVisualFeedback { get; set; }

        public bool VulcanoVisualFeedback { get; set; }

        #endregion
    }

    /// <summary>
    /// Stores one player's controller choice, identity and avatar; it is created by
    /// TeamConfiguration, with a name prefixed by the team name.
    /// </summary>
    [Serializable]
    public class PlayerConfiguration
    {
        /// <summary>
        /// New players start as human-controlled, with no agent path, type name or ID, and with a
        /// fresh avatar.
        /// </summary>
        public PlayerConfiguration(string name)
        {
            Name = name;
            controlerType = ControlerType.HumanControler;
            DLLPath = null;
            ControlerTypeName = null;
            ID = null;
            Avatar = new AvatarConfiguraton();
        }

        /// <summary>
        /// Leaves every property at its default: null strings, null Avatar and HumanControler, the
        /// first enum value; this constructor is for XmlSerializer.
        /// </summary>
        public PlayerConfiguration()
        {
        }

        public string Name { get; set; }

        /// <summary>
        /// Builds a display label from the controller type, e.g. "Human Player", or
        /// "Agent&lt;MyAgent&gt;" when ControlerTypeName is "MyAgent".
        /// </summary>
        public string DllName
        {
            get {
                switch(controlerType)
                {
                    case ControlerType.HumanControler:
                        return "Human Player";
                    case ControlerType.SimulatedControler:
                        return "Simulated Player";
                    default:
                        // A null ControlerTypeName joins as empty text, giving "Agent<>"; XBOX360
                        // players also get this label.
                        return "Agent<" + ControlerTypeName + ">";
                }
            }
        }

        /// <summary>
        /// Lower-case property name; any XML written for players uses this exact element name, so
        /// renaming it changes the file format.
        /// </summary>
        public ControlerType controlerType { get; set; }

        public string DLLPath { get; set;}

        public string ControlerTypeName { get; set; }

        public string ID { get; set; }

        public AvatarConfiguraton Avatar { get; set; }
    }

    /// <summary>
    /// Holds one team's name, priming message and player list; GameConfiguration resizes the list
    /// through SetNumberOfPlayers.
    /// </summary>
    [Serializable]
    public class TeamConfiguration
    {
        /// <summary>
        /// Starts with empty strings and an empty list so a deserialized team never has a null
        /// Players list before loading fills it.
        /// </summary>
        public TeamConfiguration()
        {
            Name = "";
            PrimingMessage = "";
            Players = new List<PlayerConfiguration>();
        }

        public TeamConfiguration(string name, int numPlayers, string priming)
        {
            // Negative sizes are treated as zero, giving a team with no players.
            numPlayers = numPlayers < 0 ? 0 : numPlayers;

            // Name must be set before the loop, because createPlayer builds each player's name
            // from it.
            Name = name;

            PrimingMessage = priming;

            Players = new List<PlayerConfiguration>();

            for (int i = 0; i < numPlayers; ++i)
            {
                // Players are numbered from 1, so "Team 1" with two players gets "Team 1_Player_1"
                // and "Team 1_Player_2".
                Players.Add(createPlayer(this, "Player_" + (i + 1)));
            }
        }

        /// <summary>
        /// Resizes the list to the clamped count, keeping existing players and changing only the
        /// tail.
        /// </summary>
        public void SetNumberOfPlayers(int numOfPlayers)
        {
            numOfPlayers = numOfPlayers < 0 ? 0 : numOfPlayers;

            int playerCount = Players.Count;

            if (playerCount == numOfPlayers)
            {
                return;
            }

            if (playerCount < numOfPlayers)
            {
                do
                {
                    // New names continue from the current count, so going from 2 to 4 players adds
                    // Player_3 and Player_4.
                    Players.Add(createPlayer(this, "Player_" + (playerCount + 1)));
                    ++playerCount;
                }
                while (playerCount != numOfPlayers);

                return;
            }

            // Shrinking keeps the first numOfPlayers players and drops the rest, e.g. 5 to 2
            // removes indices 2 to 4.
            Players.RemoveRange(numOfPlayers, playerCount - numOfPlayers);
        }

        private static PlayerConfiguration createPlayer(TeamConfiguration team, string name)
        {
            // The team name is copied at creation time, so renaming the team later leaves existing
            // player names unchanged.
            return new PlayerConfiguration(team.Name + "_" + name);
        }

        public string Name { get; set; }

        public List<PlayerConfiguration> Players { get; set; }

        public string PrimingMessage { get; set; }

        /// <summary>
        /// True when every player's avatar matches the first non-null avatar, as judged by
        /// AvatarConfiguraton.isEqual; a team with no players counts as true.
        /// </summary>
        public bool IsGlobalAvatar
        {
            get
            {                
                AvatarConfiguraton firstAvatar = null;

                foreach(PlayerConfiguration player in Players)
                {                    
                    if (firstAvatar == null)
                    {
                        // A player with a null Avatar leaves the reference unset, so the
                        // comparison starts from the next player.
                        firstAvatar = player.Avatar;
                    }
                    else if(!firstAvatar.isEqual(player.Avatar))
                    {
                        return false;
                    }
                }

                return true;
            }
        }
    }
}

namespace INVITE.Serialization
{
    #region serialization

    /// <summary>
    /// Attribute for marking fields, with no members; it can be placed only on fields, as on
    /// GameConfiguration's private fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeFieldAttribute : System.Attribute
    {
        public SerializeFieldAttribute() { }
    }

    #endregion
}
