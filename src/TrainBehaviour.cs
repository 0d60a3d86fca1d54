/*
 * Train vehicle with a ride height and a sound source; SetHeight places it at that height and sets
 * X and Z to zero.
 */
using UnityEngine;

public class TrainBehaviour : VehicleBehaviour {

	public float height;
	public AudioSource audio;

	public TrainBehaviour(){ }
	
	public void SetEuler(Vector3 v){
		this.transform.eulerAngles = v;	
	}
		
	public void SetHeight(){
		this.transform.position = new Vector3(0,height,0);	
	}
}
