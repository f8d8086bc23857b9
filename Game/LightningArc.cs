/*
 * Draws animated lightning between the start and end transforms as several TrailBuilder arcs on a
 * shared MultiTrailRenderer. OnEnable builds straight arcs and starts the ArcPulse coroutine. The
 * coroutine gives each sample a random velocity at intervals and may spawn short-lived branch
 * arcs. Update pins each arc's ends to the transforms, eases the samples toward a bowed, waving
 * path, and destroys this object once end is missing or inactive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Mostly the same as LightningBurst.cs, but created different arcs between points. They work together better
/// on their own. Most other things are hard-coded just for the roam 3 thunderstorm scene.
/// </summary>
public class LightningArc : MonoBehaviour
{
    public Transform start;
    public Transform end;
    public MultiTrailRenderer trailRenderer;
    public string trailType = "lit";

    public int arcs = 3;
    public int pointsPerArc = 10;
    /// <summary>
    /// Spacing between samples as a fraction of the arc; set in OnEnable to 1/(pointsPerArc − 1),
    /// which gives 1/9 for 10 points.
    /// </summary>
    float invArcPoints = 1.0f;
    public float startWidth = 0.25f;
    public float endWidth = 0.25f;
    public float minArcTime = 0.1f;
    public float maxArcTime = 0.1f;

    public float exponent = 2.0f;
    public float spawnArcChance = 0.15f;
    public float chaos = 0.5f;
    public int subArcSize = 5;
    public int subArcPoints = 8;
    public Vector3 sinAmplitude = Vector3.up * 10.0f;
    public float sinSpeed = 10.0f;

    /// <summary>
    /// Start-to-end distance, refreshed by ArcPulse and used by Update to bow the arc along
    /// start.forward.
    /// </summary>
    private float arcLength;

    List<TrailBuilder> arcTrails = new List<TrailBuilder>();
	
    private void Awake()
    {
        if ( trailRenderer == null )
        {
            MultiTrailRenderer[] renderers = FindObjectsOfType( typeof( MultiTrailRenderer ) ) as MultiTrailRenderer[];
		
            // When several renderers share the identifier, the last one found is used.
            foreach ( MultiTrailRenderer renderer in renderers )
            {
                if ( renderer.identifier == trailType )
                {
                    trailRenderer = renderer;
                }
            }
        }
    }

    void OnEnable ( )
    {
        // Must be set before BuildArc, which places its samples with this spacing.
        this.invArcPoints = 1.0f / ( pointsPerArc - 1 );

        for ( int i = 0; i < this.arcs; ++i )
        {
            // Each enable adds another set of arcs to arcTrails.
            TrailBuilder arc = BuildArc(this.startWidth, this.endWidth, start.position, end.position, this.pointsPerArc);
            this.arcTrails.Add(arc);
        }

        // Start pulsing
        StartCoroutine( this.ArcPulse( ) );
    }

    public void SetSpawnTarget( Transform t )
    {
        this.end = t;
    }

    public void SetSpawnSource( Transform t )
    {
        this.start = t;
    }

    TrailBuilder BuildArc( float minWidth, float maxWidth, Vector3 startPosition, Vector3 endPosition, int arcPoints )
    {
        // Each arc is its own child object, so destroying that object removes the arc.
        GameObject trailObject = new GameObject( name + "(arc)" );
        TrailBuilder trail = trailObject.AddComponent( typeof( TrailBuilder ) ) as TrailBuilder;
        trail.selfSampling = false;
        trail.minWidth = minWidth;
        trail.maxWidth = maxWidth;
        trail.SetRenderer( this.trailRenderer );

        trailObject.transform.parent = this.transform;
        
        // Without both transforms the arc gets no samples.
        if ( start != null && end != null )
        {
            // Create samples in a straight line
            for ( int i = 0; i < arcPoints; ++i )
            {
                Vector3 position = MathLib.Lerp( startPosition, endPosition, i * this.invArcPoints );
                TrailSample sample = new TrailSample( start, float.PositiveInfinity );
                sample.position = position;
                trail.samples.Add( sample );
            }
        }

        // Set up uvs. Shouldn't need to use distance, but in case we move the samples
        trail.UpdateUVs();

        return trail;
    }

    IEnumerator ArcPulse( )
    {
        while ( this.end != null )
        {
            foreach ( TrailBuilder arc in this.arcTrails )
            {
                float endFactor = 0.0f;

                for ( int i = 0; i < arc.samples.Count; i ++ )
                {
                    TrailSample s = arc.samples[i];
                
                    // distfactor is 0 at the ends and 1 in the middle: endFactor 0.25 gives
                    // PingPong(0.5) = 0.5 and a square root of about 0.71.
                    float distfactor = Mathf.PingPong( endFactor * 2.0f, 1.0f );
                    distfactor = Mathf.Pow( distfactor, 0.5f );
                
                    // Random sideways and upward kicks, each within ±chaos × distfactor, so the
                    // middle of the arc jitters most.
                    s.velocity = start.right * ( 0.5f - UnityEngine.Random.value ) * this.chaos * distfactor * 2.0f;
                    s.velocity += start.up * ( 0.5f - UnityEngine.Random.value ) * this.chaos * distfactor * 2.0f;
                
                    Vector3 idealSamplePosition = MathLib.Lerp( start.position, end.position, endFactor );
                    // The pull back toward the straight line grows with endFactor to the fourth
                    // power, so it mostly holds the far end in place.
                    s.velocity -= this.chaos * endFactor * endFactor * endFactor * endFactor * ( s.position - idealSamplePosition ).normalized;
    		
                    endFactor += this.invArcPoints;
                
                    arc.samples[i] = s;
                }
            
                this.SpawnArcs( arc );
            }

            arcLength = Vector3.Distance( start.position, end.position );

            // The loop stops once end becomes null.
            yield return new WaitForSeconds( UnityEngine.Random.Range( this.minArcTime, this.maxArcTime ) );
        }
    }

    void SpawnArcs( TrailBuilder arc )
    {
        for ( int i = 0; i < arc.samples.Count; ++i )
        {
            // Each sample has a spawnArcChance probability of sprouting a branch, so a 10-sample
            // arc at 0.15 gives about 1.5 branches per pulse.
            if ( UnityEngine.Random.value < this.spawnArcChance )
            {
                Vector3 start = arc.samples[i].position;
                Vector3 end = arc.samples[i].position + UnityEngine.Random.insideUnitSphere * this.chaos * ( this.subArcSize + i );
                // Branches farther along the arc search a wider sphere (radius subArcSize + i)
                // and, on a hit, end at a random collider's transform instead of a random point.
                Collider[] colliders = Physics.OverlapSphere( start, this.subArcSize + i );

                if ( colliders.Length > 0 )
                {
                    Collider collider = colliders[UnityEngine.Random.Range( 0, colliders.Length ) ];
                    end = collider.transform.position;
                }
        
                // Branches taper from startWidth to zero width.
                TrailBuilder subArc = this.BuildArc( this.startWidth, 0.0f, start, end, subArcPoints );
                float subArcPointInv = 1.0f / subArcPoints;
                float arcFactor = 0.0f;

                for ( int j = 0; j < subArc.samples.Count; ++j )
                {
                    float distfactor = Mathf.PingPong( arcFactor * 2.0f, 1.0f );
                    TrailSample s = subArc.samples[j];
                    // this.start refers to the field; the local start and end here are positions.
                    s.velocity = this.start.right * ( 0.5f - UnityEngine.Random.value ) * this.chaos * distfactor * 4.0f;
                    s.velocity += this.start.up * ( 0.5f - UnityEngine.Random.value ) * this.chaos * distfactor * 4.0f;
                    s.velocity += this.start.forward * ( UnityEngine.Random.value ) * this.chaos * distfactor * 4.0f;
                    arcFactor += subArcPointInv;
                    subArc.samples[j] = s;
                }
        
                // Each branch lives for a random time between minArcTime and maxArcTime.
                Destroy( subArc.gameObject, UnityEngine.Random.Range( this.minArcTime, this.maxArcTime ) );
            }
        }
    }

    void Update()
    {
        if ( end == null || !end.gameObject.active )
        {
            Destroy( this.gameObject );
            return;
        }
        
        for (int i = 0, length = this.arcTrails.Count; i < length; ++i)
        {
            TrailBuilder arc = this.arcTrails [i];

            // TrailSample is written back after each change, because the list returns copies.
            TrailSample s = arc.samples[0];
            s.position = start.position;
            arc.samples[0] = s;

            s = arc.samples[arc.samples.Count - 1];
            s.position = end.position;
            arc.samples[arc.samples.Count - 1] = s;
    	
            for ( int j = 1, jLength = arc.samples.Count; j < jLength; ++j )
            {
                TrailSample sample = arc.samples[j];
                // posInterp is (j + 1) × invArcPoints: with 10 points, j = 1 gives 2/9 ≈ 0.22 and
                // sampleInterp ≈ 0.42, so the sample moves about 0.17 × exponent × deltaTime of
                // the way toward its target each frame.
                float posInterp = j * this.invArcPoints + this.invArcPoints;
                float sampleInterp = 0.25f + posInterp* 0.75f;
            
                // Lerping from a point pushed out along start.forward bows the arc forward before
                // it curves into end.
                Vector3 idealSamplePosition = MathLib.Lerp( start.position + start.forward * arcLength * posInterp, end.position, posInterp );
                // PingPong over 2 minus 1 is a triangle wave in [−1, 1], scaled by sinAmplitude ×
                // (1 + posInterp) so the far end swings more.
                idealSamplePosition += ( Mathf.PingPong( posInterp * this.sinSpeed + Time.time * this.sinSpeed, 2.0f ) - 1.0f ) * ( this.sinAmplitude + posInterp * this.sinAmplitude );
            
                sample.position += ( idealSamplePosition - sample.position ) * ( sampleInterp * sampleInterp ) * this.exponent * Time.deltaTime;
            
                arc.samples[j] = sample;
            }

            // Marks the mesh out of date after the samples are moved.
            arc.meshOutOfDate = true;
        }
    }
	
    void OnDisable ( )
    {
        for ( int i = 0, length = this.arcTrails.Count; i < length; ++i )
        {
            TrailBuilder arc = this.arcTrails [i];
            
            if ( arc != null )
            {
                // Arcs are left to fade over a random delay rather than removed at once.
                Destroy( arc.gameObject, UnityEngine.Random.Range( this.minArcTime, this.maxArcTime ) );
            }
        }
    }
}
