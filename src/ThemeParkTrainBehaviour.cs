/*
 * Moves a theme park train along X, then lets each wagon refit its tilt and height to its own
 * position.
 */
using System.Collections.Generic;
using UnityEngine;

public class ThemeParkTrainBehaviour : TrainBehaviour {

	public List<TrainWagonBehaviour> wagons;

	public ThemeParkTrainBehaviour(){ }

    public override void UpdatePosition(float posX) {
    	base.UpdatePosition(posX);
		foreach (TrainWagonBehaviour wagon in this.wagons){
        	wagon.UpdateWagon(posX);		
    	}	
	}
}
