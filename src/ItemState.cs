/*
 * Names three item states, valued 0 to 2 in declaration order.
 */
using UnityEngine;

public enum ItemState {
	Idle,
	Open,
	Close
};
