/*
 * Animates a menu laser with a LineRenderer that traces the vertices array one segment at a time.
 * Point 0 sits on laserTransform, finished vertices are fixed points, and the last point grows
 * toward the next vertex on each physics step. When a drawn point comes near the star, the star
 * spins instead of the laser growing. After four counted turns, everything resets to the first
 * segment.
 */
using System;
using UnityEngine;

namespace Scrpts
{
    public class MenuAnimation : MonoBehaviour
    {
        [SerializeField] private Transform star;
        [SerializeField] private Transform[] vertices;
        [SerializeField] private Transform laserTransform;
        
        [SerializeField] private float speed = 5f;
        
        private LineRenderer laserRenderer;
        private int verticesCount;
        private float segmentLength;
        private Vector3 lastPos;
        private int countOfStarRotation;
        
        private void Awake()
        {
            laserRenderer = laserTransform.GetComponent<LineRenderer>();
            // There is one live segment at the start, from laserTransform to vertices[0].
            verticesCount = 1;
        }

        private void FixedUpdate()
        {
            // The current segment's length in world units grows by speed per second.
            segmentLength += Time.fixedDeltaTime * speed;

            // One point for the origin, plus one for each segment reached so far.
            laserRenderer.positionCount = 1 + verticesCount;
            
            DrawLaser();
        }
        
        private void DrawLaser()
        {
            laserRenderer.SetPosition(0, laserTransform.position);

            for (int i = -1; i < verticesCount-1; i++)
            {
                var lastIndex = i+1;
                // Position lastIndex + 1 still holds what was drawn on the last step, because it
                // is only set further down.
                if(Vector3.Distance(laserRenderer.GetPosition(lastIndex + 1), star.transform.position) < 0.15f)
                {
                    // Spins 125 degrees per second, which is 2.5 degrees per 0.02 s step.
                    star.transform.eulerAngles = new Vector3(star.transform.eulerAngles.x, star.transform.eulerAngles.y, star.transform.eulerAngles.z + Time.fixedDeltaTime * 25 * 5f);
                    
                    if (Math.Abs(star.transform.eulerAngles.z - 30) < Time.fixedDeltaTime)
                        countOfStarRotation++;

                    if (countOfStarRotation == 4)
                    {
                        star.transform.eulerAngles = new Vector3(0, 0, 30);
                        verticesCount = 1;
                        segmentLength = 0;
                        countOfStarRotation = 0;
                    }
                    return;
                }
                
                    
                if (lastIndex == verticesCount - 1)
                {
                    // For the first segment i is -1, so the segment starts at the laser origin
                    // instead of at a vertex.
                    var  startPos = i >= 0 ? vertices[i].position : laserTransform.position;
                    var endPos = vertices[lastIndex].position;
    
                    var dir = (endPos - startPos).normalized;
    
                    // At speed 5 and a 0.02 s step, the tip moves 0.1 units per step.
                    lastPos = startPos + dir * segmentLength;
                    
                    laserRenderer.SetPosition(lastIndex + 1, lastPos);
    
                    if (Vector3.Distance(lastPos, endPos) < 0.15f)
                    {
                        // verticesCount never goes past vertices.Length; at the last vertex, the
                        // length just goes back to zero.
                        if (verticesCount < vertices.Length)
                        {
                            verticesCount++;    
                        }
    
                        segmentLength = 0;
                    }
 
                    return;
                }
    
                laserRenderer.SetPosition(lastIndex + 1, vertices[lastIndex].position);
            }
        }
    }
}
