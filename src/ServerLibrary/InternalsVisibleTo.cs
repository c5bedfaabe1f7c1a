using System.Runtime.CompilerServices;

// The game-server stand-in (stubs/GameServer) reads and writes the packets through the same
// codec; about a hundred packet classes, PacketReader and PacketWriter are internal.
[assembly: InternalsVisibleTo("GameServer")]
