/*
 * Creates the single services component on its own GameObject, which survives scene loads.
 * StartServerServices must run before Instance is read, or Instance throws.
 */
using UnityEngine;
using System;

namespace Invite.Network
{
    [RequireComponent(typeof(NetworkView))]
    public sealed class InviteServerServices : MonoBehaviour
    {
        private static InviteServerServices _instance;
        private static bool _canInstantiate = false;

        public static InviteServerServices Instance
        {
            get
            {
                if (_instance == null) { throw new Exception("The server was not started."); }
                return _instance;
            }
        }

        private static InviteServerServices BuildServiceHolder()
        {
            GameObject serviceGO = new GameObject("Invite Services Holder");
            DontDestroyOnLoad(serviceGO);
            // The flag is raised only around AddComponent, whose Awake runs during that call.
            // Adding this component any other way therefore throws in Awake.
            _canInstantiate = true;
            InviteServerServices serverServices = serviceGO.AddComponent<InviteServerServices>();
            _canInstantiate = false;
            return serverServices;
        }

        public static void StartServerServices()
        {
            _instance = InviteServerServices.BuildServiceHolder();
        }

        void Awake()
        {
            if (!_canInstantiate) { throw new Exception("Can not instatiate the InviteServerServices. Please use the appropriate methods to start the services."); }
        }
    }
}
