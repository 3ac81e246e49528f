using UnityEngine;

//bike classes
public enum BikeClass {
	/// <summary>
	/// Bike classes.
	/// </summary>
	Cruisers,
	Sportbikes,
	OldSchool,
	Novelty
};
