// The host program of the Unity stand-in (see Program.cs): the scenes and prefabs of the game,
// built in code as the Unity editor would have saved them.
using System;
using System.Linq;
using System.Reflection;
using INVITE.Configuration;
using UnityEngine;

namespace UnityHost
{
    public static class Scenes
    {
        /// <summary>
        /// Registers the scenes in build order, the prefabs and the assets.
        /// </summary>
        public static void Register()
        {
            Engine.AddScene( "MainMenu", MainMenu );
            Engine.AddScene( global::MainMenu.CONFIGURATOR_SCENE, Configurator );
            Engine.AddScene( "ErrorScene", ErrorScene );
            Engine.AddScene( "GameLevel1", GameLevel );

            Engine.AddAsset( "NecromancerGUI", () => new GUISkin { name = "NecromancerGUI" } );
            Engine.AddAsset( "Fonts/Tahoma", () => new Font { name = "Tahoma" } );
            Engine.AddAsset( "RenderText", () => new RenderTexture { name = "RenderText" } );
            Engine.AddAsset( "ManLaughing", () => new AudioClip { name = "ManLaughing" } );
            Engine.AddAsset( "ManCrying", () => new AudioClip { name = "ManCrying" } );
            Engine.AddPrefab( "Global Game Services", () => new GameObject( "Global Game Services" ).AddComponent<GlobalGameNetworkServices>().gameObject );
            Engine.AddPrefab( "Prefabs/Player", Player );
            Engine.AddPrefab( "Prefabs/NameTag", NameTag );
            Engine.AddPrefab( "Prefabs/ClickedToMove", ClickedToMove );
            foreach ( var avatarType in Enum.GetNames( typeof( AvatarTypes ) ) )
            {
                var name = avatarType;
                Engine.AddPrefab( "Prefabs/" + name, () => Avatar( name ) );
            }
        }

        /// <summary>
        /// Sets a field the editor would have saved with the object.
        /// </summary>
        static void Set( object target, string field, object value )
        {
            target.GetType().GetField( field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public ).SetValue( target, value );
        }

        /// <summary>
        /// A new object, inactive until its saved fields are set.
        /// </summary>
        static GameObject Inactive( string name, string tag = "Untagged" )
        {
            return new GameObject( name ) { tag = tag, active = false };
        }

        static void MainMenu()
        {
            var menu = new GameObject( "Main Menu" );
            menu.AddComponent<ReadSceneNames>().scenes = Engine.SceneNames;
            menu.AddComponent<MainMenuController>();
            menu.AddComponent<OnApplicationQuitScript>();
        }

        static void Configurator()
        {
            var camera = new GameObject( "Avatar Camera" ).AddComponent<FreeRenderToTexture>();

            var displayerObject = Inactive( "Avatar Displayer" );
            var displayer = displayerObject.AddComponent<AvatarDisplayer>();
            Set( displayer, "m_avatarCamera", camera );
            displayerObject.active = true;

            var configuratorObject = Inactive( "Configurator" );
            Set( configuratorObject.AddComponent<GUIConfigurator>(), "m_avatarController", displayer );
            configuratorObject.active = true;
        }

        static void ErrorScene()
        {
            var error = new GameObject( "Error" );
            error.AddComponent<GUIText>();
            error.AddComponent<DisplayErrorScript>();
        }

        /// <summary>
        /// The island: a camp for each team (up to four) around it, two resource sites, the
        /// volcano, the water, the server's simulation, the loader of the players and the script
        /// that quits the application.
        /// </summary>
        static void GameLevel()
        {
            var cameraObject = Inactive( "Main Camera", "MainCamera" );
            cameraObject.AddComponent<Camera>();
            cameraObject.AddComponent<AudioSource>();
            cameraObject.AddComponent<MouseMover>();
            var clicker = cameraObject.AddComponent<MouseClicker>();
            Set( clicker, "m_clickEffectArchetype", Resources.Load( "Prefabs/ClickedToMove" ) );
            clicker.enabled = false;
            cameraObject.active = true;

            var island = new GameObject( "Island" ) { tag = "Island" };
            island.AddComponent<MeshRenderer>();
            island.AddComponent<IslandZone>();
            new GameObject( "Terrain" ) { tag = "Terrain" }.AddComponent<Terrain>();
            var water = new GameObject( "Water" ) { tag = "Water" };
            water.AddComponent<MeshRenderer>();
            water.AddComponent<WaterSimple>();
            new GameObject( "LookToTheSky" ).transform.position = new Vector3( 0, 100, 0 );

            var volcano = Inactive( "Vulcano", "Vulcano" );
            volcano.AddComponent<Detonator>();
            volcano.AddComponent<RepeatedExplosion>();
            foreach ( var part in new[] { "smoke", "OuterCore", "InnerCore" } )
            {
                var child = Child( volcano, part );
                child.AddComponent<ParticleRenderer>();
                child.AddComponent<ParticleEmitter>();
            }
            volcano.AddComponent<VulcanoController>();
            volcano.active = true;

            // As many camps as the match has teams, up to four.
            var corners = new[] { new Vector3( -20, 0, -15 ), new Vector3( 20, 0, -15 ), new Vector3( -20, 0, 15 ), new Vector3( 20, 0, 15 ) };
            for ( var team = 1; team <= Math.Min( corners.Length, INVITE.Game.Instance.GameConfiguration.NrTeams ); team++ )
                Camp( team, corners[ team - 1 ] );
            ResourceSite( "ResourceSite1", new Vector3( 0, 0, -15 ) );
            ResourceSite( "ResourceSite2", new Vector3( 0, 0, 15 ) );

            var server = new GameObject( "Server" ) { tag = "Server" };
            server.AddComponent<NetworkView>();
            server.AddComponent<ServerSimulationUpdate>();
            new GameObject( "Loader" ).AddComponent<Loader>();
            new GameObject( "Application Quit" ).AddComponent<OnApplicationQuitScript>();
        }

        static GameObject Child( GameObject parent, string name )
        {
            var child = new GameObject( name );
            child.transform.parent = parent.transform;
            child.transform.position = parent.transform.position;
            return child;
        }

        /// <summary>
        /// A team's camp: its zone with the players' starting points, its raft, and the rocks,
        /// logs and fire around it.
        /// </summary>
        static void Camp( int team, Vector3 position )
        {
            var camp = new GameObject( "Camp" + team );
            camp.transform.position = position;

            var raftObject = Inactive( "raft" );
            raftObject.transform.parent = camp.transform;
            raftObject.transform.position = position + new Vector3( 0, 0, position.z < 0 ? -8 : 8 );
            Child( raftObject, "RaftOccluded" ).AddComponent<MeshRenderer>();
            for ( var part = 1; part <= 5; part++ )
                Child( raftObject, "part_" + part ).AddComponent<MeshRenderer>();
            var raft = raftObject.AddComponent<RaftController>();
            raftObject.active = true;

            Child( camp, "rocks" ).AddComponent<MeshRenderer>();
            var logs = Child( camp, "LogsToSit" );
            for ( var log = 1; log <= 5; log++ )
                Child( logs, "log_sit_0" + log ).AddComponent<MeshRenderer>();
            var woods = Child( camp, "woods" );
            woods.AddComponent<MeshRenderer>();
            var fire = Child( woods, "Fire1" );
            foreach ( var part in new[] { "InnerCore", "OuterCore", "smoke" } )
                Child( fire, part ).AddComponent<MeshRenderer>();

            var zone = Inactive( "CampSite" + team, "CampSite" );
            zone.transform.parent = camp.transform;
            zone.transform.position = position;
            zone.AddComponent<MeshRenderer>();
            // Collider is added here as it is and given a size; in Unity, Collider has no size
            // property, and size belongs to BoxCollider.
            zone.AddComponent<Collider>().size = new Vector3( 10, 10, 10 );
            zone.AddComponent<OnCampEnter>();
            var starts = Enumerable.Range( 0, 5 ).Select( member =>
            {
                var start = Child( zone, "Start" + member );
                start.transform.position = position + new Vector3( member - 2, 0, 0 );
                return start.transform;
            } ).ToArray();
            var campZone = zone.AddComponent<CampZone>();
            Set( campZone, "TeamNumber", team );
            Set( campZone, "m_playerStartingPoints", starts );
            Set( campZone, "myRaft", raft );
            zone.active = true;
        }

        static void ResourceSite( string name, Vector3 position )
        {
            var site = new GameObject( name ) { tag = "ResourceSite" };
            site.transform.position = position;
            site.AddComponent<MeshRenderer>();
            site.AddComponent<Collider>().size = new Vector3( 22, 10, 22 );
            site.AddComponent<ResourceZone>();
            site.AddComponent<OnResourceEnter>().MouseMover = Camera.main.GetComponent<MouseMover>();
        }

        /// <summary>
        /// A player: it walks with a character controller along the seeker's paths, and its
        /// avatar's body joins it as its first child.
        /// </summary>
        static GameObject Player()
        {
            var player = Inactive( "Player", "Avatar" );
            player.AddComponent<CharacterController>();
            player.AddComponent<NetworkView>();
            var seeker = player.AddComponent<Seeker>();
            var unityPlayer = player.AddComponent<UnityPlayer>();
            unityPlayer.NameToInstantiate = (GameObject)Resources.Load( "Prefabs/NameTag" );
            var pathFinding = player.AddComponent<PathFindingFollow>();
            unityPlayer.pathFinding = pathFinding;
            pathFinding.seeker = seeker;
            pathFinding.idleAnimation = new AnimationClip { name = "idle" };
            pathFinding.walkAnimation = new AnimationClip { name = "walk" };
            pathFinding.runAnimation = new AnimationClip { name = "run" };
            player.AddComponent<NetworkObjectRenamer>();
            player.AddComponent<OnDestroyScript>();
            player.active = true;
            return player;
        }

        static GameObject NameTag()
        {
            var tag = new GameObject( "NameTag" ) { tag = "NameTag" };
            tag.AddComponent<TextMesh>();
            tag.AddComponent<MeshRenderer>();
            tag.AddComponent<PlayerNameController>();
            return tag;
        }

        static GameObject ClickedToMove()
        {
            var effect = new GameObject( "ClickedToMove" );
            effect.AddComponent<ParticleSystem>();
            effect.AddComponent<ParticleRenderer>();
            return effect;
        }

        /// <summary>
        /// An avatar's body: a renderer with its materials, a hair object for each style, and
        /// its animation.
        /// </summary>
        static GameObject Avatar( string name )
        {
            var body = Inactive( name, "AvatarBody" );
            var renderer = body.AddComponent<SkinnedMeshRenderer>();
            var skin = new Material { name = "skin" };
            var top = new Material { name = "uniform_top" };
            var bottom = new Material { name = "uniform_bottom" };
            var topMiddle = new Material { name = "uniform_top_middle" };
            var bottomMiddle = new Material { name = "uniform_bottom_middle" };
            renderer.materials = new[] { skin, top, bottom, topMiddle, bottomMiddle };
            body.AddComponent<Animation>().clip = new AnimationClip { name = "idle" };

            var hairs = Enum.GetValues( typeof( HairStyles ) ).Cast<HairStyles>().Select( style =>
            {
                var hair = new GameObject( "hair_" + style );
                hair.transform.parent = body.transform;
                var hairRenderer = hair.AddComponent<MeshRenderer>();
                hairRenderer.material = new Material { name = "hair" };
                return new CustomizableAvatar.HairHolder
                {
                    style = style,
                    hair = new[] { new CustomizableAvatar.Hair { renderer = hairRenderer, materials = new[] { hairRenderer.material } } }
                };
            } ).ToArray();

            var customizer = body.AddComponent<CustomizableAvatar>();
            Set( customizer, "m_avatarRenderer", renderer );
            Set( customizer, "m_hairs", hairs );
            Set( customizer, "m_skinMaterial", skin );
            Set( customizer, "m_uniformTopMaterials", new[] { top } );
            Set( customizer, "m_uniformBottomMaterials", new[] { bottom } );
            Set( customizer, "m_uniformTopMiddleMaterials", new[] { topMiddle } );
            Set( customizer, "m_uniformBottomMiddleMaterials", new[] { bottomMiddle } );
            body.active = true;
            return body;
        }
    }
}
