/*
 * Traces a 2D laser path as a ReflectData of indexed hits and vertices. Each segment raycasts from
 * its start. Grid stars along the way are recorded and passed through, and the segment ends at the
 * first non-reflective object, at the first grid mirror, or at full length. On a mirror hit, the
 * incoming direction is reflected about the hit normal, snapped to one of twenty fixed directions,
 * and the next segment starts at the projected mirror point. This repeats until no mirror is hit
 * or the size cap is reached. Segment results are merged with renumbered indices, and
 * GetSortedPoints turns them into LineRenderer vertices.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Scrpts.UI
{
    public static class Laser 
    {
        /// <summary>
        /// The start point is recorded first with index 0, since DataSize is still 0 at that
        /// moment, and the traced elements are numbered from 1.
        /// </summary>
        public static ReflectData StartCalculateNewReflect(this LineRenderer lineRenderer, Vector3 startPos, Vector3 direction, float laserDistance)
        {
            ReflectData initData = new ReflectData();
            initData.points.Add((startPos, initData.DataSize));

            ReflectData newData = CalculateNewReflect(lineRenderer, startPos, direction, laserDistance, initData.DataSize);

            List<ReflectData> reflectDatas = new List<ReflectData>();

            reflectDatas.Add(initData);
            reflectDatas.Add(newData);

            // Merging renumbers every element in merge order, so the start point stays at index 0
            // ahead of the traced elements.
            return ReflectData.MergeReflectData(reflectDatas) ;
        }

        private const int MaxPathSize = 100;

        /// <summary>
        /// Recurses once per mirror hit and stops when a segment ends on a non-mirror, or once the
        /// path holds MaxPathSize elements, so mirrors that send the beam back and forth end the
        /// path instead of recursing until the stack runs out.
        /// </summary>
        private static ReflectData CalculateNewReflect(this LineRenderer lineRenderer, Vector3 startPos, Vector3 direction, float laserDistance, int dataSize)
        {
            (ReflectData, RaycastHit2D, bool) result = ReflectLaser(lineRenderer, startPos, direction, laserDistance, dataSize);

            ReflectData reflectDataTemp = result.Item1;

            RaycastHit2D hitData = result.Item2;
            bool hasMirrorHit = result.Item3;

            // dataSize counts the elements already on the path before this segment. With dataSize
            // 98 and a segment holding a star and a mirror, 98 + 2 reaches MaxPathSize, and the
            // segment is returned without following the mirror.
            if (!hasMirrorHit || dataSize + reflectDataTemp.DataSize >= MaxPathSize)
            {
                return reflectDataTemp;
            }

            (Vector3, Vector3, float) worldInfoData = CalculateReflectedInfo(reflectDataTemp, hitData, laserDistance, startPos, reflectDataTemp.mirrors[0].Item2);

            // The next segment starts at this segment's single mirror entry, since ReflectLaser
            // stops at the first mirror, and gets the full laserDistance again. The 0.25-unit skip
            // in ReflectLaser then keeps that same mirror from being hit at the new start.
            ReflectData newReflectData = CalculateNewReflect(lineRenderer, worldInfoData.Item1, worldInfoData.Item2, worldInfoData.Item3, dataSize + reflectDataTemp.DataSize);

            List<ReflectData> reflectDatas = new List<ReflectData>();

            reflectDatas.Add(reflectDataTemp);
            reflectDatas.Add(newReflectData);

            return ReflectData.MergeReflectData(reflectDatas);
        }

        private static (ReflectData, RaycastHit2D, bool) ReflectLaser(LineRenderer lineRenderer, Vector3 startPos, Vector3 direction, float laserDistance, int dataSize)
        {
            ReflectData reflectDataTemp = new ReflectData();
            // Ray normalizes the direction, so GetPointByRay lands exactly laserDistance from the
            // start; the Physics2D query uses only x and y.
            Ray raycast = new Ray(startPos, direction);

            Vector2 pointByRay = GetPointByRay(raycast, laserDistance);

            RaycastData raycastData = GetHitsDataNonAlloc(raycast, laserDistance);

            RaycastHit2D[] hits = raycastData.hits;
            RaycastHit2D hitData = new RaycastHit2D();

            int countOfHits = raycastData.size;
            bool hasMirrorHit = false;
            bool hasHit = false;

            for (int i = 0; i < countOfHits; i++)
            {
                // Stars do not end the segment: each grid star hit is recorded at its projected
                // point and the loop moves on, and stars off the grid are skipped.
                if (hits[i].collider.TryGetComponent(out StarSystem star))
                {
                    if (!star.IsOnGrid) continue;

                    hitData = hits[i];
                    Vector3 hitPoint = hitData.FixedHitPoint(raycast);

                    reflectDataTemp.stars.Add((star, hitPoint, reflectDataTemp.DataSize + dataSize));
                }
                else if (hits[i].collider.TryGetComponent(out NonReflectiveObject nonReflectiveObject))
                {
                    // This distance is measured to the object's transform position, not to the hit
                    // point as the mirror check below does. Within 0.25 units, the object is
                    // passed through.
                    if (Vector3.Distance(startPos, nonReflectiveObject.transform.position) < 0.25f) continue;

                    hitData = hits[i];

                    // The segment ends at the raw collider hit point, with no projection.
                    Vector3 hitPoint = hitData.point;
                    reflectDataTemp.points.Add((hitPoint, reflectDataTemp.DataSize + dataSize));

                    hasHit = true;
                    break;
                }
                else if (hits[i].collider.TryGetComponent(out MirrorSystem mirror))
                {
                    // Mirrors held off the grid are ignored, and so is the source mirror: a segment
                    // starts on its axis, so it is hit within 0.25 units of the segment start.
                    if (!mirror.IsOnGrid || Vector2.Distance(startPos, hits[i].point) < 0.25f) continue;

                    // hitData keeps this mirror's hit so CalculateReflectedInfo can use its
                    // normal, and the break leaves exactly one mirror entry in this segment's
                    // data.
                    hitData = hits[i];
                    Vector3 hitPoint = hitData.FixedHitPoint(raycast);
                    reflectDataTemp.mirrors.Add((mirror, hitPoint, reflectDataTemp.DataSize + dataSize));

                    hasMirrorHit = true;
                    hasHit = true;
                    break;
                }
            }

            if (!hasHit)
            {
                // With nothing stopping the beam, the segment ends at full length: start (0, 0),
                // direction (1, 0) and laserDistance 10 give (10, 0).
                reflectDataTemp.points.Add((pointByRay, reflectDataTemp.DataSize + dataSize));
            }

            return (reflectDataTemp, hitData, hasMirrorHit);
        }

        private static (Vector3, Vector3, float) CalculateReflectedInfo(ReflectData reflectData, RaycastHit2D hit, float laserDistance, Vector2 previosPoint, Vector2 lastPoint)
        {
            // The incoming vector runs from the segment start to the projected mirror point, and
            // Vector2.Reflect mirrors it about the hit normal. For example, incoming (1, 0)
            // against normal (-1, 0) gives (-1, 0).
            Vector2 direction = Vector2.Reflect(lastPoint - previosPoint, hit.normal);
            direction = direction.normalized.FixDirection();

            // The mirror point becomes the next start, and laserDistance passes through unchanged.
            return (lastPoint, direction, laserDistance);
        }

        public struct RaycastData 
        {
            /// <summary>
            /// Only the first size entries of hits are valid; the array can be longer.
            /// </summary>
            public RaycastHit2D[] hits;
            public int size;

            public RaycastData(RaycastHit2D[] _hits, int _size) 
            {
                hits = _hits;
                size = _size;
            }
        }

        private static RaycastData GetHitsDataNonAlloc(Ray ray, float laserDistance)
        {
            // A fresh 100-slot buffer is made on each call, so at most 100 hits per segment are
            // seen and any further hits are not returned.
            RaycastHit2D[] raycastHit2Ds = new RaycastHit2D[100];
            int size = Physics2D.RaycastNonAlloc(ray.origin, ray.direction, raycastHit2Ds, laserDistance);

            return new RaycastData(raycastHit2Ds, size);
        }

        private static RaycastData GetHitsData(Ray ray, float laserDistance)
        {
            RaycastHit2D[] raycastHit2Ds = Physics2D.RaycastAll(ray.origin, ray.direction, laserDistance);

            return new RaycastData(raycastHit2Ds, raycastHit2Ds.Length);
        }

        private static Vector2 GetPointByRay(Ray ray, float laserDistance) => ray.GetPoint(laserDistance);

        /// <summary>
        /// Moves a hit onto the hit object's centre line, the line through its position along its
        /// up axis. It does this by intersecting that line with the line from the ray origin
        /// through the hit point. Example: an object at (3, 0) with up (0, 1) and a ray from (0, 0)
        /// hitting (2.8, 0) gives the axis x = 3, so the point becomes (3, 0). When the lines do
        /// not intersect, the raw hit point is kept.
        /// </summary>
        private static Vector3 FixedHitPoint(this RaycastHit2D hit, Ray ray)
        {

            Transform transform = hit.collider.transform;

            Vector2 point1Eq1 = transform.position + transform.up;
            Vector2 point2Eq1 = transform.position - transform.up;

            Vector2 point1Eq2 = ray.origin;
            Vector2 point2Eq2 = hit.point;

            Vector2[] intersections = FindIntersectionPoints(point1Eq1, point2Eq1, point1Eq2, point2Eq2);

            if (intersections == null)
            {
                Debug.Log($"Fixed Points Error:[Doeasnt Have Intersection Points] :(");
                return hit.point;
            }

            return intersections[0];
        }

        /// <summary>
        /// Slope–intercept intersection of two infinite lines. A vertical line uses an infinite
        /// slope. Returns null only when both lines are vertical, or when the slopes are equal.
        /// </summary>
        private static Vector2[] FindIntersectionPoints(Vector2 point1Eq1, Vector2 point2Eq1, Vector2 point1Eq2, Vector2 point2Eq2)
        {
            // Check if the lines are vertical and thus have no unique intersection point
            if (point1Eq1.x == point2Eq1.x && point1Eq2.x == point2Eq2.x)
            {
                // Two vertical lines must be caught here: both slopes would be infinite, infinity
                // minus infinity is NaN, and the parallel test below would let NaN through.
                System.Console.WriteLine("The lines are vertical and have no unique intersection point.");
                return null;
            }

            // Calculate the slopes of the lines
            double m1 = (point1Eq1.x != point2Eq1.x) ? (point2Eq1.y - point1Eq1.y) / (point2Eq1.x - point1Eq1.x) : double.PositiveInfinity;
            double m2 = (point1Eq2.x != point2Eq2.x) ? (point2Eq2.y - point1Eq2.y) / (point2Eq2.x - point1Eq2.x) : double.PositiveInfinity;

            // Check if the lines are parallel and have no intersection points
            if (System.Math.Abs(m1 - m2) < double.Epsilon)
            {
                System.Console.WriteLine("The two lines are parallel and have no intersection points.");
                return null;
            }

            // Calculate the y-intercepts of the lines
            double b1 = point1Eq1.y - m1 * point1Eq1.x;
            // An infinite slope makes its intercept infinite too, and the branches below never use
            // that intercept. A vertical first line fixes x at its own x and takes y from the
            // second line; a vertical second line fixes x at its x and takes y from the first.
            double b2 = point1Eq2.y - m2 * point1Eq2.x;

            // Calculate the x-coordinate of the intersection point
            double xIntersection = double.IsInfinity(m1) ? point1Eq1.x : (double.IsInfinity(m2) ? point1Eq2.x : (b2 - b1) / (m1 - m2));

            // Calculate the y-coordinate of the intersection point
            double yIntersection = double.IsInfinity(m1) ? m2 * xIntersection + b2 : m1 * xIntersection + b1;

            // Return the intersection point as a single element array (single intersection point)
            Vector2[] intersectionPoints = new Vector2[] { new Vector2((float)xIntersection, (float)yIntersection) };

            // The single point is wrapped in an array, and callers read element 0.
            return intersectionPoints;
        }

        private static Vector2 FixDirection(this Vector2 inputDirection)
        {
            // Example: an input of (0.99, 0.14), about 8°, is nearest the 0° direction. It is
            // snapped to (1, 0) and logged, because it moved more than 0.01.
            double[] degrees = GetDegrees();
            Vector2[] directions = degrees.GetDirections();

            Vector2 currentDirection = directions.GetClosestDirection(inputDirection);

            // Verificar se o valor entre a direção atual e a o valor é maior que 0.01 para informar que corrigiu

            float distance = Vector2.Distance(inputDirection, currentDirection);

            if (distance > 0.01f)
                Debug.Log($"direction fixed completly [input:{inputDirection.ToString()}, output:{currentDirection.ToString()}]");

            return currentDirection;
        }

        public static double[] GetDegrees()
        {

            // atan(1/3) ≈ 18.435° and atan(1/2) ≈ 26.565° sum to exactly 45°. So sumDegrees is
            // 22.5°, Slot1 is 45°, Slot2 is 90°, Slot3 is 180° and Slot4 is 270°.
            double orignaldegreesPerSlot = (Mathf.Atan(1f / 3f) * Mathf.Rad2Deg) / 2f;
            double reflectedDegreesPerSlot = (Mathf.Atan(1f / 2f) * Mathf.Rad2Deg) / 2f;
            double sumDegrees = orignaldegreesPerSlot + reflectedDegreesPerSlot;

            double originalAngles = Mathf.Atan(1f / 3f) * Mathf.Rad2Deg;
            double reflectedAngles = Mathf.Atan(1f / 2f) * Mathf.Rad2Deg;
            double Slot1 = sumDegrees + sumDegrees;

            double Slot2 = Slot1 + Slot1;
            double Slot3 = Slot2 + Slot1 + Slot1;
            double Slot4 = Slot3 + Slot1 + Slot1;

            // The table holds 20 angles: 0, 22.5, 26.565, 45 and 63.435, then the same five
            // offsets added to 90, 180 and 270, for example 90, 112.5, 116.565, 135 and 153.435.
            double[] degreesValues = new double[]
            {
                0,
                sumDegrees,
                reflectedAngles,
                Slot1,
                Slot1 + originalAngles,
                Slot2,
                Slot2 + sumDegrees,
                Slot2 + reflectedAngles,
                Slot2 + Slot1,
                Slot2 + Slot1 + originalAngles,
                Slot3,
                Slot3 + sumDegrees,
                Slot3 + reflectedAngles,
                Slot3 + Slot1,
                Slot3 + Slot1 + originalAngles,
                Slot4,
                Slot4 + sumDegrees,
                Slot4 + reflectedAngles,
                Slot4 + Slot1,
                Slot4 + Slot1 + originalAngles
            };

            return degreesValues;
        }

        public static Vector2[] GetDirections(this double[] degrees)
        {
            Vector2[] vector2s = new Vector2[degrees.Length];

            for (int i = 0; i < degrees.Length; i++)
            {
                // Example: 90° gives cos of about 6e-17, stored as a float, and sin 1, so roughly
                // (0, 1).
                double radians = degrees[i] * Mathf.Deg2Rad;

                double x = System.Math.Cos(radians);
                double y = System.Math.Sin(radians);

                vector2s[i] = new Vector2((float)x, (float)y);
            }

            return vector2s;
        }

        private static Vector2 GetClosestDirection(this Vector2[] directions, Vector2 inputDirection)
        {
            // Starts from the first entry and replaces it only on a strictly smaller distance, so
            // on a tie the earlier direction wins. For unit vectors, the smallest distance is also
            // the smallest angle.
            Vector2 currentDirection = directions[0];
            float currentDistance = Vector2.Distance(currentDirection, inputDirection);

            for (int i = 0; i < directions.Length; i++)
            {
                float distance = Vector2.Distance(directions[i], inputDirection);

                if (distance < currentDistance)
                {
                    currentDirection = directions[i];
                    currentDistance = distance;
                }
            }

            return currentDirection;
        }

        [System.Serializable]
        public class ReflectData
        {
            /// <summary>
            /// The int in each tuple is the element's position along the path. Stars share this
            /// numbering with mirrors and points, but they are dropped from the drawn vertices.
            /// </summary>
            public List<(LaserSystem, Vector3, int)> lasers;
            public List<(MirrorSystem, Vector3, int)> mirrors;
            public List<(StarSystem, Vector3, int)> stars;
            public List<(Vector3 point, int)> points;

            public ReflectData()
            {
                lasers = new List<(LaserSystem, Vector3, int)>();
                mirrors = new List<(MirrorSystem, Vector3, int)>();
                stars = new List<(StarSystem, Vector3, int)>();
                points = new List<(Vector3 point, int)>();
            }

            /// <summary>
            /// DataSize is the total element count and, after a merge, one more than the highest
            /// index.
            /// </summary>
            public int DataSize => lasers.Count + mirrors.Count + stars.Count + points.Count;

            /// <summary>
            /// Each element is renumbered with the merged count at insertion. Inputs are taken in
            /// list order and, within each input, lasers, then mirrors, then stars, then points.
            /// Example: a start point, then a segment with star A and mirror M, then end point E
            /// merge to start 0, M 1, A 2, E 3. Mirror and point vertices keep their path order,
            /// while stars are numbered after the mirrors of their input.
            /// </summary>
            public static ReflectData MergeReflectData(List<ReflectData> reflectDatas)
            {
                ReflectData mergeData = new ReflectData();

                int mergedCount = 0;

                for (int i = 0; i < reflectDatas.Count; i++)
                {
                    ReflectData tempReflectData = reflectDatas[i];

                    for (int j = 0; j < tempReflectData.lasers.Count; j++)
                    {
                        (LaserSystem laser, Vector3 point, int index) temp = tempReflectData.lasers[j];
                        mergeData.lasers.Add((temp.laser, temp.point, mergeData.DataSize));
                        mergedCount++;
                    }
                    for (int j = 0; j < tempReflectData.mirrors.Count; j++)
                    {
                        (MirrorSystem mirror, Vector3 point, int index) temp = tempReflectData.mirrors[j];
                        mergeData.mirrors.Add((temp.mirror, temp.point, mergeData.DataSize));
                        mergedCount++;
                    }
                    for (int j = 0; j < tempReflectData.stars.Count; j++)
                    {
                        (StarSystem star, Vector3 point, int index) temp = tempReflectData.stars[j];
                        mergeData.stars.Add((temp.star, temp.point, mergeData.DataSize));
                        mergedCount++;
                    }
                    for (int j = 0; j < tempReflectData.points.Count; j++)
                    {
                        (Vector3 point, int index) temp = tempReflectData.points[j];
                        mergeData.points.Add((temp.point, mergeData.DataSize));
                        mergedCount++;
                    }
                }

                // Logs the running counter next to DataSize; both grow by one per added element.
                Debug.Log($"{mergedCount} and {mergeData.DataSize}");

                return mergeData;
            }

            /// <summary>
            /// Searches lasers, then mirrors, then stars for the last entry with that index, and
            /// returns Vector3.zero when none matches. Points are not searched, and a missing match
            /// shows up as the default tuple's null object.
            /// </summary>
            public Vector3 GetPointByIndex(int elementIndex)
            {
                (LaserSystem laser, Vector3 point, int index) laserHit = lasers.LastOrDefault(el => el.Item3 == elementIndex);

                if (laserHit.laser != null)
                {
                    return laserHit.point;
                }

                (MirrorSystem mirror, Vector3 point, int index) mirrorHit = mirrors.LastOrDefault(el => el.Item3 == elementIndex);

                if (mirrorHit.mirror != null)
                {
                    return mirrorHit.point;
                }

                (StarSystem star, Vector3 point, int index) starHit = stars.LastOrDefault(el => el.Item3 == elementIndex);

                if (starHit.star != null)
                {
                    return starHit.point;
                }

                return Vector3.zero;
            }

            /// <summary>
            /// Places each element at its index. Stars are marked with a NaN x, and every marked
            /// vertex is then removed.
            /// </summary>
            public Vector3[] GetSortedPoints()
            {
                // Every index must be below DataSize, as merging produces, or the writes below go
                // out of range.
                Vector3[] points = new Vector3[DataSize];

                // Ajust points
                foreach ((MirrorSystem mirror, Vector3 point, int index) in mirrors)
                {
                    points[index] = point;
                }

                foreach ((LaserSystem laser, Vector3 point, int index) in lasers)
                {
                    points[index] = point;
                }

                foreach ((StarSystem star, Vector3 point, int index) in stars)
                {
                    points[index] = new Vector3(float.NaN, 0, 0);
                }

                foreach ((Vector3 point, int index) in this.points)
                {
                    points[index] = point;
                }

                List<Vector3> listofpoints = points.ToList();

                // i is stepped back after each removal so that the element shifted into slot i is
                // checked too. Example: start, mirror, star, end become start, mirror, end.
                for(int i = 0; i < listofpoints.Count; i++)
                {
                    if(float.IsNaN(listofpoints[i].x))
                    {
                        listofpoints.RemoveAt(i);
                        i--;
                    }
                }

                points = listofpoints.ToArray();

                return points;
            }
        }

    }
}
