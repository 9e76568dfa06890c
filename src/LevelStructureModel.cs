/*
 * Holds the objects placed in a level; the list starts empty rather than null.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class LevelStructureModel {
	public List<LevelObjectModel> objects = new List<LevelObjectModel>();
	
	public LevelStructureModel() {}
}
