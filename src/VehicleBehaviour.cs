/*
 * Base behaviour for pooled moving vehicles on road and rail rows. Init places a vehicle on row z
 * and applies the world's diffuse material. By vehicle type, it then turns cars and trains by the
 * sign of their row controller's speed, lifts trains to their height and starts their sound, or
 * picks the wagon graphics for the world. UpdatePosition then moves the vehicle along X at its
 * stored z. OnRemove returns it to its pool, and IsPlayerInPlatform reports whether the player is
 * riding this vehicle.
 */
using UnityEngine;

public class VehicleBehaviour : DynamicObstacleBehaviour {

	public VehicleType vehicleType;
	
	public VehicleBehaviour(){ }

    public override void Init(int z, int id = 0)
    {
        base.Init(z, 0);

        Vector3 pos = this.transform.position;
        // Y starts at 1 and only the train branch overrides it; the value is written back at the
        // end of Init.
        pos.y = 1;

        this.zPos = z;

        if (meshRenderer != null)
        {
            this.SetMaterial(TerrainGenerator.instance.currentWorld.diffuse_material);
        }

        if (this.vehicleType == VehicleType.Car)
        {

            // The cast needs the row at z to be a RoadRow; any other row type throws
            // InvalidCastException.
            DynamicStuffGenerator road = ((RoadRow)TerrainGenerator.instance.RowInZ(z)).controller;
            // A positive speed turns the car 180 degrees around Y; zero or a negative speed leaves
            // it at 0.
            float euler = road.speed > 0 ? 180 : 0;

            CarBehaviour car = (CarBehaviour)this;
            car.SetEuler(new Vector3(0, euler, 0));
        }
        else if (this.vehicleType == VehicleType.Train)
        {
            DynamicStuffGenerator rail = ((RailRow)TerrainGenerator.instance.RowInZ(z)).controller;
         
            // Theme park trains keep their prefab rotation; in other worlds trains are faced by
            // speed sign, as cars are.
            if (TerrainGenerator.instance.currentWorld.world != WorldType.THEME_PARK)
            {
                float euler = rail.speed > 0 ? 180 : 0;

                TrainBehaviour train = (TrainBehaviour)this;
                train.SetEuler(new Vector3(0, euler, 0));
            }
            
            // A Train-type vehicle must be a TrainBehaviour, or these casts throw.
            pos.y = ((TrainBehaviour) this).height;
            if (((TrainBehaviour) this).audio != null)
            {
                ((TrainBehaviour) this).audio.Play();
            }
        }
        else if (this.vehicleType == VehicleType.Wagon)
        {
            WagonBehaviour wagon = (WagonBehaviour)this;
            wagon.InitGraphics();

            DynamicStuffGenerator road = ((RoadRow)TerrainGenerator.instance.RowInZ(z)).controller;

            wagon.SetEuler(road.speed);
        }

        // Only Y is changed here; X and Z keep whatever the transform already had.
        this.transform.position = pos;
    }

    public override void UpdatePosition(float posX) {
        Vector3 pos = this.transform.position;
        pos.x = posX;
        // Z is reset from zPos on every call, so only X follows the controller.
        pos.z = this.zPos;

        this.transform.position = pos;
    }
    
    public override void OnRemove()
    {
        this.gameObject.GetComponent<PoolItem>().Recycle();
    }
    
    /// <summary>
    /// Returns true only when the player's current vehicle is this one and the player has a parent
    /// transform; a rider with no parent is logged as an error and counts as off.
    /// </summary>
    public override bool IsPlayerInPlatform(CrossyController p)
    {
        if (p.currentVehicle != null)
        {

            bool isSameVehicle = (this == p.currentVehicle);
            if (isSameVehicle && p.transform.parent == null)
            {
                Debug.LogError("El player " + p.name + " tiene current vehicle, pero no está emparentado!!");
                return false;
            }

            if (isSameVehicle)
            {
                return true;
            }
        }

        return false;
    }
}
