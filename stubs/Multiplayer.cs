// Stand-in of the dedicated-server roles package (Unity.Multiplayer).
using System;

namespace Unity.Multiplayer;

[Flags] public enum MultiplayerRoleFlags { Client = 1, Server = 2, ClientAndServer = Client | Server }

public static class MultiplayerRolesManager
{
    public static MultiplayerRoleFlags ActiveMultiplayerRoleMask { get; set; } = MultiplayerRoleFlags.ClientAndServer;
}
