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

            Engine.AddAsset( "NecromancerGUI", () => new GUISkin { name = "NecromancerGUI" } );
            Engine.AddAsset( "Fonts/Tahoma", () => new Font { name = "Tahoma" } );
            Engine.AddAsset( "RenderText", () => new RenderTexture { name = "RenderText" } );
            Engine.AddAsset( "ManLaughing", () => new AudioClip { name = "ManLaughing" } );
            Engine.AddAsset( "ManCrying", () => new AudioClip { name = "ManCrying" } );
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
            body.AddComponent<Animation>();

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
