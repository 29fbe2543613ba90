using UnityEngine;
using System.Collections.Generic;

// one item pattern: its type and the positions of its items
public class Fromation {
	public int type;
	public List<Vector3> formationPositions = new List<Vector3>();
}
