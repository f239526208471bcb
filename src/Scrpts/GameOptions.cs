/*
 * Drives the level editor's option panel for the object most recently picked up. Pick-up events
 * from the star, mirror and laser systems store that object, and the mouse-wheel, arrow and delete
 * input events act on it. The input handlers do nothing while no object is selected. The object's
 * cell is read as (sibling index of its parent, sibling index of its grandparent). Together with
 * its on-grid, inventory and shop flags, that cell is the key passed to GameLevel's price and
 * reward delegates. Rotation moves to the next angle in a table built from the chosen step type,
 * and trophy thresholds are edited through GameLevel delegates.
 */
using Scrpts.Game_Level;
using Scrpts.UI;
using Scrpts.UI.Drag___Drop_System;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;
using Type = Scrpts.UI.Drag___Drop_System.Type;

namespace Scrpts
{
    public class GameOptions : MonoBehaviour
    {
        [Header("UI Properties")]
        [SerializeField] Button LeaveButton;
        [SerializeField] TMP_Text RotationText, PriceText, RewardText;
        [SerializeField] TMP_Text RequiredForGoldTrophyText;
        [SerializeField] TMP_Text RequiredForSilverTrophyText;
        [SerializeField] TMP_Text RequiredForBronzeTrophyText;
        /// <summary>
        /// Null means nothing is selected. It is set by every pick-up event and cleared after a
        /// delete.
        /// </summary>
        [SerializeField] ObjectUIExtension lastObjectSelected;

        /// <summary>
        /// 0 - no rotation
        /// 1 - 22.5
        /// 2 - 26.57 and 18.43 in turn
        /// 3 - 45.0
        /// </summary>
        [SerializeField] int degreesType;

        /// <summary>
        /// Subscribes to static events; OnDestroy removes the same six handlers, so the static
        /// events stop calling this component once it is destroyed.
        /// </summary>
        private void Awake()
        {
            StarSystem.OnPickUpStar += OnObjectSelected;
            MirrorSystem.OnPickUpMirror += OnObjectSelected;
            LaserSystem.OnPickUpLaser += OnObjectSelected;

            InputManager.OnMouseWheel += RotateObject;
            InputManager.OnArrows += MoveObject;
            InputManager.OnDelete += DeleteObject;
        }

        private void OnDestroy()
        {
            InputManager.OnDelete -= DeleteObject;
            InputManager.OnArrows -= MoveObject;
            InputManager.OnMouseWheel -= RotateObject;

            StarSystem.OnPickUpStar -= OnObjectSelected;
            MirrorSystem.OnPickUpMirror -= OnObjectSelected;
            LaserSystem.OnPickUpLaser -= OnObjectSelected;
        }

        /// <summary>
        /// The trophy texts are filled only after four end-of-frame waits. Each text shows an empty
        /// string if GetPointsRequiredForTrophy has no handler, because a null int? interpolates as
        /// "".
        /// </summary>
        IEnumerator Start()
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            UpdateRequiredForGoldTrophyText();
            UpdateRequiredForSilverTrophyText();
            UpdateRequiredForBronzeTrophyText();
        }

        /// <summary>
        /// Each pick-up starts its own coroutine; earlier ones keep waiting on their own condition.
        /// </summary>
        private void OnObjectSelected(ObjectUIExtension objectUIExtension)
        {
            lastObjectSelected = objectUIExtension;
            StartCoroutine(ObjectSelectedProcess(objectUIExtension));
        }

        IEnumerator ObjectSelectedProcess(ObjectUIExtension objectUIExtension)
        {
            yield return new WaitForEndOfFrame();

            // Resumes when the selection is cleared, or when this object is still the selection
            // and has both a parent and a grandparent. Those are the two levels the cell lookup
            // reads. If another object is picked up meanwhile, this coroutine resumes only once
            // the selection becomes null.
            yield return new WaitUntil(() => { return lastObjectSelected == null || objectUIExtension == lastObjectSelected && lastObjectSelected.transform.parent != null && lastObjectSelected.transform.parent.parent != null; });

            UpdateTexts();
        }

        void UpdateTexts()
        {
            UpdateRotationText();
            UpdatePriceText();
            UpdateRewardText();
        }

        /// <summary>
        /// Does nothing if no handler is subscribed to ResetGameLevel.
        /// </summary>
        public void ResetLevel()
        {
            GameLevel.ResetGameLevel?.Invoke();
        }

        void MoveObject(Vector2 direction)
        {
            if (lastObjectSelected == null)
                return;

            StartCoroutine(MoveObjectProcess(direction));
        }

        /// <summary>
        /// Replays a drag on the selected object, one frame apart: pointer down, drag, shift by 36
        /// units per direction unit, drag, pointer up. All handlers receive null event data. For
        /// example, direction (0,-1) lowers the position by 36 on y.
        /// </summary>
        IEnumerator MoveObjectProcess(Vector2 direction)
        {
            lastObjectSelected.OnPointerDown(null);

            yield return new WaitForEndOfFrame();
            lastObjectSelected.OnDrag(null);

            yield return new WaitForEndOfFrame();

            lastObjectSelected.transform.position += (Vector3)direction * 36f;

            yield return new WaitForEndOfFrame();
            lastObjectSelected.OnDrag(null);

            yield return new WaitForEndOfFrame();
            lastObjectSelected.OnPointerUp(null);
        }

        /// <summary>
        /// Cycles degreesType through 0..3. Any step past the top goes to 0 and any step below 0
        /// goes to 3, whatever its size: from 3 with +1 it becomes 0, from 0 with -1 it becomes 3,
        /// and from 2 with +2 it becomes 0.
        /// </summary>
        public void ChangeDegreesType(int direction)
        {
            int maxTypeCount = 4;
            if (degreesType + direction >= maxTypeCount)
                degreesType = 0;
            else if (degreesType + direction < 0)
                degreesType = maxTypeCount - 1;
            else
                degreesType += direction;

            UpdateRotationText();
        }

        /// <summary>
        /// Returns the step shown in the rotation text. Type 2 shows only atan(1/2) ≈ 26.57, not
        /// its 18.43 partner; type 0 logs and returns 0.
        /// </summary>
        double GetRotationByType()
        {
            switch (degreesType)
            {
                case 0:
                    Debug.Log($"Nie mozna obrócić :)");
                    break;
                case 1:
                    return 22.5;
                case 2:
                    return (Mathf.Atan(1f / 2) * Mathf.Rad2Deg);
                case 3:
                    return 45;
                default:
                    break;
            }

            return 0;
        }

        void RotateObject(int value)
        {
            if (lastObjectSelected == null)
                return;

            // Stars are never rotated.
            if (lastObjectSelected.TryGetComponent(out StarRenderer star))
                return;

            // Type 0 only logs a message and leaves the object as it is.
            switch (degreesType)
            {
                case 0:
                    Debug.Log($"Nie mozna obrócić :)");
                    break;
                case 1:
                    RotateObject_22_5(value);
                    break;
                case 2:
                    RotateObject_26_18(value);
                    break;
                case 3:
                    RotateObject_45(value);
                    break;
                default:
                    break;
            }
        }

        void RotateObject_45(int direction)
        {
            double nextValue, firstValue, secondValue;
            // atan(1) gives 45° for both table values, so steps move between multiples of 45 in
            // GetNextStep's table.
            firstValue = secondValue = Mathf.Atan(1f) * Mathf.Rad2Deg;

            var objectTransform = lastObjectSelected.transform.parent;
            // The cell coordinates need both a parent and a grandparent; without them these calls
            // throw.
            var position = new Vector2Int(objectTransform.GetSiblingIndex(), objectTransform.parent.GetSiblingIndex());
            var bools = GetObjectBools();
            // The current angle comes from the first child's world z Euler angle (0 to 360), not
            // from the selected transform itself.
            double rotation = lastObjectSelected.transform.GetChild(0).eulerAngles.z;

            nextValue = GetNextStep(firstValue, secondValue, direction, rotation, position, bools.Item1, bools.Item2, bools.Item3);

            ChangeObjectRotation(direction, nextValue);
        }

        void RotateObject_22_5(int direction)
        {
            double nextValue, firstValue, secondValue;
            // Half of 45°, i.e. 22.5° for both table values.
            firstValue = secondValue = Mathf.Atan(1f) * Mathf.Rad2Deg / 2;

            var objectTransform = lastObjectSelected.transform.parent;
            var position = new Vector2Int(objectTransform.GetSiblingIndex(), objectTransform.parent.GetSiblingIndex());
            var bools = GetObjectBools();
            double rotation = lastObjectSelected.transform.GetChild(0).eulerAngles.z;

            nextValue = GetNextStep(firstValue, secondValue, direction, rotation, position, bools.Item1, bools.Item2, bools.Item3);


            ChangeObjectRotation(direction, nextValue);
        }

        void RotateObject_13_9(int direction)
        {
            double nextValue, firstValue, secondValue;
            // Half of the 26_18 pair: about 13.28° and 9.22°.
            firstValue = Mathf.Atan(1f / 2) * Mathf.Rad2Deg / 2;
            secondValue = Mathf.Atan(1f / 3) * Mathf.Rad2Deg / 2;

            var objectTransform = lastObjectSelected.transform.parent;
            var position = new Vector2Int(objectTransform.GetSiblingIndex(), objectTransform.parent.GetSiblingIndex());
            var bools = GetObjectBools();
            double rotation = lastObjectSelected.transform.GetChild(0).eulerAngles.z;

            nextValue = GetNextStep(firstValue, secondValue, direction, rotation, position, bools.Item1, bools.Item2, bools.Item3);

            ChangeObjectRotation(direction, nextValue);
        }

        void RotateObject_26_18(int direction)
        {

            double nextValue, firstValue, secondValue;
            // About 26.57° and 18.43°; together they make 45°, so alternating them reaches the 45°
            // marks.
            firstValue = Mathf.Atan(1f / 2) * Mathf.Rad2Deg;
            secondValue = Mathf.Atan(1f / 3) * Mathf.Rad2Deg;

            var objectTransform = lastObjectSelected.transform.parent;
            var position = new Vector2Int(objectTransform.GetSiblingIndex(), objectTransform.parent.GetSiblingIndex());
            var bools = GetObjectBools();
            double rotation = lastObjectSelected.transform.GetChild(0).eulerAngles.z;

            nextValue = GetNextStep(firstValue, secondValue, direction, rotation, position, bools.Item1, bools.Item2, bools.Item3);

            ChangeObjectRotation(direction, nextValue);
        }

        /// <summary>
        /// Works only in the editor scene. The step is multiplied by direction, so a wheel value of
        /// 2 turns twice as far. The new z is rounded to two decimals, e.g. 0 + 26.565 gives 26.57.
        /// OnPointerUp is then called on the object.
        /// </summary>
        void ChangeObjectRotation(int direction, double degrees)
        {
            if (lastObjectSelected == null)
                return;

            if (!Scenes.IsEditorScene)
                return;

            Vector3 rotation = lastObjectSelected.transform.rotation.eulerAngles;
            rotation.z += direction * (float)degrees;
            rotation.z = (float)Math.Round(rotation.z, 2, MidpointRounding.AwayFromZero);

            lastObjectSelected.transform.rotation = Quaternion.Euler(rotation);
            lastObjectSelected.OnPointerUp(null);
            UpdateRotationText();
        }

        void UpdateRotationText()
        {
            // Shows "0" when nothing is selected, when the object is a spawner, or for a shop item
            // in the editor.
            if (lastObjectSelected == null ||
                lastObjectSelected.type == Type.EditorSpawner ||
                lastObjectSelected.type == Type.Shop && Scenes.IsEditorScene)
            {
                if (RotationText != null)
                    RotationText.text = "0";
                return;
            }

            var degrees = GetRotationByType();

            // Rounds to one decimal: 26.565 × 10 = 265.65, which rounds to 266 and is shown as
            // 26.6.
            var deg = Mathf.RoundToInt((float)(degrees * 10)) / 10d;

            if (Scenes.IsEditorScene && RotationText != null)
                RotationText.text = $"{deg}";
        }

        /// <summary>
        /// r is the angle modulo 90, so 0 ≤ r &lt; 90. Near 0 or 90 (within 0.1) the step is
        /// firstValue; near 45 it is secondValue. Otherwise the result is the distance from r to
        /// the nearest table entry on the direction's side. The entry equal to r is excluded, as is
        /// r's partner value. Position and the three flags are not used.
        /// </summary>
        double GetNextStep(double firstValue, double secondValue, int direction, double Rotation, Vector2Int Position, bool IsOnGrid, bool IsOnInventory, bool IsOnShop)
        {
            var r = Rotation;

            r %= 90;

            if (Math.Abs((float)r) < 0.1f || Math.Abs((float)r % 90 - 90) < 0.1f)
            {
                return firstValue;
            }

            // A zero angle also satisfies this test, but it is caught by the check above first.
            if (Math.Abs((float)(r % 45)) < 0.1f || Math.Abs((float)r % 45 - 45) < 0.1f)
            {
                return secondValue;
            }

            // Example for type 2 with r = 26.57: the table is 0, 90, 45, 26.57, 18.43, 26.57,
            // 63.43, 63.43.
            double[] outValues = {
                0,
                90,
                firstValue + secondValue,
                firstValue,
                secondValue,

                45 - secondValue,
                45 + secondValue,
                90 - firstValue
            };

            List<double> values = new List<double>();

            foreach (var item in outValues)
            {
                if (Math.Abs(item - r) < 0.1f)
                    continue;

                // In the example, r matches firstValue, so 18.43 is skipped as well. Going up, the
                // nearest entry is 45, giving a step of 18.43; going down, only 0 remains, giving
                // a step of 26.57.
                if (Math.Abs(r - firstValue) < 0.1f && Math.Abs(item - secondValue) < 0.1f)
                    continue;
                if (Math.Abs(r - secondValue) < 0.1f && Math.Abs(item - firstValue) < 0.1f)
                    continue;

                // With direction 0 no entry is kept, and FindClosestValue receives an empty list.
                if (direction > 0)
                {
                    if (item > r)
                    {
                        values.Add(item);
                    }
                }
                else if (direction < 0)
                {
                    if (item < r)
                    {
                        values.Add(item);
                    }
                }
            }

            return Math.Abs(FindClosestValue(values, r) - r);
        }

        // Method to find the closest value to a target number in a list
        static double FindClosestValue(List<double> list, double target)
        {
            double closestValue = list[0];

            foreach (double value in list)
            {
                if (Math.Abs(value - target) < Math.Abs(closestValue - target))
                {
                    closestValue = value;
                }
            }

            return closestValue;
        }

        // Method to find the closest value to a target number in an array
        static double FindClosestValue(double[] array, double target)
        {
            double closestValue = array[0];

            foreach (double value in array)
            {
                if (Math.Abs(value - target) < Math.Abs(closestValue - target))
                {
                    closestValue = value;
                }
            }

            return closestValue;
        }

        /// <summary>
        /// Classifies the selection as laser, mirror or star (otherwise None) and passes that to
        /// the delete coroutine.
        /// </summary>
        public void DeleteObject()
        {
            if (lastObjectSelected == null)
            {
                return;
            }
            Game_Level.ObjectType objType = ObjectType.None;
            if (lastObjectSelected.TryGetComponent(out LaserRenderer laser))
                objType = ObjectType.Laser;
            else if (lastObjectSelected.TryGetComponent(out MirrorRenderer mirror))
                objType = ObjectType.Mirror;
            else if (lastObjectSelected.TryGetComponent(out StarRenderer star))
                objType = ObjectType.Star;

            StartCoroutine(InitDeleteObject(objType));
        }

        /// <summary>
        /// The object is pressed and hidden first. After one frame, every other ObjectUIExtension
        /// whose ActuallyRowType is GameGrid gets OnPointerUp. Only then is the object destroyed
        /// and the selection cleared.
        /// </summary>
        IEnumerator InitDeleteObject(Game_Level.ObjectType type)
        {
            lastObjectSelected.OnPointerDown(null);
            lastObjectSelected.gameObject.SetActive(false);

            yield return new WaitForEndOfFrame();
            var childs = GameObject.FindObjectsOfType<ObjectUIExtension>().ToList();
            childs.Remove(lastObjectSelected);

            foreach (var item in childs)
            {
                if (item.ActuallyRowType == Type.GameGrid)
                    item.OnPointerUp(null);
            }

            Destroy(lastObjectSelected.gameObject);
            lastObjectSelected = null;
        }

        public void ChangePointsPrice(int direction)
        {
            if (lastObjectSelected == null)
                return;

            // Each direction unit changes the price by 10 points, e.g. -1 gives -10.
            int value = 10 * direction;

            var objectTransform = lastObjectSelected.transform.parent;
            var position = new Vector2Int(objectTransform.GetSiblingIndex(), objectTransform.parent.GetSiblingIndex());
            var bools = GetObjectBools();

            // Changes the stored price for this cell and flag combination, then reads it back. The
            // System component on the renderer's first child is given that stored value, not a
            // locally computed one.
            GameLevel.ChangeObjectPointsPrice?.Invoke(position, value, bools.Item1, bools.Item2, bools.Item3);

            var pointsToChange = GameLevel.GetObjectPointsPrice(position, bools.Item1, bools.Item2, bools.Item3);

            if (lastObjectSelected.TryGetComponent(out MirrorRenderer mirror))
            {
                mirror.transform.GetChild(0).GetComponent<MirrorSystem>().PointsPriceValue = pointsToChange;
            }
            else if (lastObjectSelected.TryGetComponent(out LaserRenderer laser))
            {
                laser.transform.GetChild(0).GetComponent<LaserSystem>().PointsPriceValue = pointsToChange;
            }
            else if (lastObjectSelected.TryGetComponent(out StarRenderer star))
            {
                star.transform.GetChild(0).GetComponent<StarSystem>().PointsPriceValue = pointsToChange;
            }

            UpdatePriceText();
        }

        public void ChangePointsReward(int direction)
        {
            if (lastObjectSelected == null)
                return;

            // Reward changes use the same 10-point step and the same cell-plus-flags key as
            // prices.
            int value = 10 * direction;

            var objectTransform = lastObjectSelected.transform.parent;
            var position = new Vector2Int(objectTransform.GetSiblingIndex(), objectTransform.parent.GetSiblingIndex());
            var bools = GetObjectBools();

            // As with price, the stored reward is read back after the change and copied into the
            // matching System component.
            GameLevel.ChangeObjectPointsReward?.Invoke(position, value, bools.Item1, bools.Item2, bools.Item3);

            var pointsToChange = GameLevel.GetObjectPointsReward(position, bools.Item1, bools.Item2, bools.Item3);

            if (lastObjectSelected.TryGetComponent(out MirrorRenderer mirror))
            {
                mirror.transform.GetChild(0).GetComponent<MirrorSystem>().PointsReward = pointsToChange;
            }
            else if (lastObjectSelected.TryGetComponent(out LaserRenderer laser))
            {
                laser.transform.GetChild(0).GetComponent<LaserSystem>().PointsReward = pointsToChange;
            }
            else if (lastObjectSelected.TryGetComponent(out StarRenderer star))
            {
                star.transform.GetChild(0).GetComponent<StarSystem>().PointsReward = pointsToChange;
            }

            UpdateRewardText();
        }

        void UpdatePriceText()
        {
            if (lastObjectSelected == null ||
                lastObjectSelected.type == Type.EditorSpawner ||
                lastObjectSelected.type == Type.Shop && Scenes.IsEditorScene)
            {
                if (PriceText != null)
                    PriceText.text = "0";
                return;
            }
            var objectTransform = lastObjectSelected.transform.parent;

            var position = new Vector2Int(objectTransform.GetSiblingIndex(), objectTransform.parent.GetSiblingIndex());

            var bools = GetObjectBools();

            // An object that is on none of grid, inventory or shop shows a price of "0" without
            // querying GameLevel.
            if (!bools.Item1 && !bools.Item2 && !bools.Item3)
            {
                if (PriceText != null)
                    PriceText.text = "0";
                return;
            }

            int price = GameLevel.GetObjectPointsPrice(position, bools.Item1, bools.Item2, bools.Item3);

            var textValue = $"{price}";

            Debug.Log("UpdatePriceText textValue: " + textValue);

            if (PriceText != null && Scenes.IsEditorScene)
                PriceText.text = textValue;
        }

        void UpdateRewardText()
        {
            if (lastObjectSelected == null ||
                lastObjectSelected.type == Type.EditorSpawner ||
                lastObjectSelected.type == Type.Shop && Scenes.IsEditorScene)
            {
                if (RewardText != null)
                    RewardText.text = "0";
                return;
            }
            var objectTransform = lastObjectSelected.transform.parent;

            var position = new Vector2Int(objectTransform.GetSiblingIndex(), objectTransform.parent.GetSiblingIndex());
            var bools = GetObjectBools();

            // An object that is on none of grid, inventory or shop shows a reward of "0" without
            // querying GameLevel.
            if (!bools.Item1 && !bools.Item2 && !bools.Item3)
            {
                if (RewardText != null)
                    RewardText.text = "0";
                return;
            }
            int reward = GameLevel.GetObjectPointsReward(position, bools.Item1, bools.Item2, bools.Item3);

            var textValue = $"{reward}";

            Debug.Log("UpdateRewardText textValue: " + textValue);

            if (RewardText != null && Scenes.IsEditorScene)
                RewardText.text = textValue;
        }

        public void ChangeRequiredPointsValueForGold(int value)
        {
            // Rejects changes that would take the threshold to zero or below: current 10 with -10
            // gives 0 and is rejected, while -5 gives 5 and is applied. If the getter has no
            // handler, the lifted sum is null, the comparison is false, and the change call still
            // runs.
            if (GameLevel.GetPointsRequiredForTrophy?.Invoke(TrophyType.Gold, 0) +
                value <= 0)
                return;

            GameLevel.ChangePointsRequiredForTrophy?.Invoke(value, TrophyType.Gold, 0);
            UpdateRequiredForGoldTrophyText();
        }

        void UpdateRequiredForGoldTrophyText()
        {
            if (RequiredForGoldTrophyText != null)
                RequiredForGoldTrophyText.text = $"{GameLevel.GetPointsRequiredForTrophy?.Invoke(TrophyType.Gold, 0)}";
        }

        public void ChangeRequiredPointsValueForSilver(int value)
        {
            // Same rule for silver: the change is skipped when current plus value would be zero or
            // less.
            if (GameLevel.GetPointsRequiredForTrophy?.Invoke(TrophyType.Silver, 0) +
                value <= 0)
                return;

            GameLevel.ChangePointsRequiredForTrophy?.Invoke(value, TrophyType.Silver, 0);
            UpdateRequiredForSilverTrophyText();
        }

        void UpdateRequiredForSilverTrophyText()
        {
            if (RequiredForSilverTrophyText != null)
                RequiredForSilverTrophyText.text = $"{GameLevel.GetPointsRequiredForTrophy?.Invoke(TrophyType.Silver, 0)}";
        }

        public void ChangeRequiredPointsValueForBronze(int value)
        {
            // Same rule for bronze: the change is skipped when current plus value would be zero or
            // less.
            if (GameLevel.GetPointsRequiredForTrophy?.Invoke(TrophyType.Bronze, 0) +
                value <= 0)
                return;

            GameLevel.ChangePointsRequiredForTrophy?.Invoke(value, TrophyType.Bronze, 0);
            UpdateRequiredForBronzeTrophyText();
        }

        void UpdateRequiredForBronzeTrophyText()
        {
            if (RequiredForBronzeTrophyText != null)
                RequiredForBronzeTrophyText.text = $"{GameLevel.GetPointsRequiredForTrophy?.Invoke(TrophyType.Bronze, 0)}";
        }
        (bool, bool, bool) GetObjectBools()
        {
            if (lastObjectSelected.TryGetComponent(out LaserRenderer laser))
            {
                var laserSystem = laser.transform.GetChild(0).GetComponent<LaserSystem>();
                return (laserSystem.IsOnGrid, laserSystem.IsOnInventory, laserSystem.IsOnShop);
            }
            else if (lastObjectSelected.TryGetComponent(out MirrorRenderer mirror))
            {
                var mirrorSystem = mirror.transform.GetChild(0).GetComponent<MirrorSystem>();
                return (mirrorSystem.IsOnGrid, mirrorSystem.IsOnInventory, mirrorSystem.IsOnShop);
            }
            else if (lastObjectSelected.TryGetComponent(out StarRenderer star))
            {
                var starSystem = star.transform.GetChild(0).GetComponent<StarSystem>();
                return (starSystem.IsOnGrid, starSystem.IsOnInventory, starSystem.IsOnShop);
            }

            return (false, false, false);
        }

        public void Leave()
        {
            // Loads the menu scene by its index from Scenes.
            SceneManager.LoadScene(Scenes.MenuSceneIndex);
        }
    }
}
