using UnityEngine;

/// <summary>
/// Spins a ray about its local y axis at a random speed and direction chosen once in Start.
/// </summary>
public class LightRayRotator : ManagedCode {
    public LightRayRotator() { }

    Quaternion initialRot;
    float rotationSpeed = 5f;
    public float speedFactor = 1f;

    /// <summary>
    /// The base Start runs first, and the speed is fixed here for the life of the object.
    /// </summary>
    protected override void Start() {
        base.Start();

        // save the initial rotation so we can combine it
        // with our own rotation
        initialRot = transform.localRotation;

        // Negate the rotation speed half the time to have
        // around half the rays rotate clockwise.
        rotationSpeed *= (Random.value - 0.5f);
        // Random.value lies in 0 to 1, so the speed lies in -2.5 to 2.5 degrees per second before
        // scaling; a value of 0.9 with speedFactor 2 gives 4.
        rotationSpeed *= speedFactor;
    }

    /// <summary>
    /// The angle comes from Time.time rather than being added up each frame, so skipped updates
    /// cause no drift.
    /// </summary>
    public override void DoUpdate() {
        Quaternion zRot = Quaternion.identity;

        // set the quaternion's y rotation to increase our 
        // resting rotation by the specified amount over time.
        zRot.eulerAngles = new Vector3( 0, rotationSpeed * Time.time, 0 );

        // localRotation is relative to our starting rotation
        transform.localRotation = initialRot * zRot;
    }
}
