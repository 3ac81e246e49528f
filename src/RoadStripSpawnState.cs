using UnityEngine;

/// <summary>
/// What RoadStripGenerator spawns next: the next strip of the road sequence or a tunnel.
/// </summary>
public enum RoadStripSpawnState {
	RoadSequenceIndex,
	Tunnel
};
