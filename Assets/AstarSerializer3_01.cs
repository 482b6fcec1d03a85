/*
 * Stores user-defined connections under a named anchor as a count followed by fixed-layout
 * records, and reads them back field by field in the same order.
 */
using UnityEngine;

public class AstarSerializer3_01 : AstarSerializer3_04 {
	public AstarSerializer3_01 (AstarPath script) : base (script) {
	}

	public override void SerializeUserConnections (Pathfinding.UserConnection[] userConnections) {
		var wr = writerStream;

		AddAnchor ("UserConnections");

		// A null array is written as a count of zero, so reading it back gives an empty array
		// rather than null.
		if (userConnections != null) {
			wr.Write (userConnections.Length);
			for (int i = 0; i < userConnections.Length; i++) {
				Pathfinding.UserConnection uc = userConnections[i];

				wr.Write (uc.p1.x);
				wr.Write (uc.p1.y);
				wr.Write (uc.p1.z);

				wr.Write (uc.p2.x);
				wr.Write (uc.p2.y);
				wr.Write (uc.p2.z);

				wr.Write (uc.overrideCost);
				wr.Write (uc.oneWay);
				wr.Write (uc.width);
			}
		} else {
			wr.Write (0);
		}
	}

	public override Pathfinding.UserConnection[] DeserializeUserConnections () {
		var rd = readerStream;

		// If the anchor is not found, the method skips to returning an empty array.
		if (MoveToAnchor ("UserConnections")) {
			int count = rd.ReadInt32 ();
			var uc = new Pathfinding.UserConnection[count];

			for (int i = 0; i < count; i++) {
				var ruc = new Pathfinding.UserConnection ();
				// Reads must match the write order exactly: both endpoints as x, y, z, then cost,
				// one-way flag and width.
				ruc.p1 = new UnityEngine.Vector3 (rd.ReadSingle(), rd.ReadSingle(), rd.ReadSingle());
				ruc.p2 = new UnityEngine.Vector3 (rd.ReadSingle(), rd.ReadSingle(), rd.ReadSingle());
				ruc.overrideCost = rd.ReadInt32();
				ruc.oneWay = rd.ReadBoolean();
				ruc.width = rd.ReadSingle();
				uc[i] = ruc;
			}

			return uc;
		}

		return new Pathfinding.UserConnection[0];
	}
}
