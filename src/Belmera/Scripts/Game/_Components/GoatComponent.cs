/*
 * Moves a goat between jump points in response to its own state changes. On "Check" it claims,
 * through GoatPoint, the first point in jumpPoints that is free and not the current one, then goes
 * to "Teleporting", or to "Charmed" if no point qualifies. On "Teleported" it moves to the chosen
 * point and becomes "Grounded". When isCyclic, it releases the point it left. The collider of the
 * point it stands on is disabled.
 */
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins.Options;
using JetBrains.Annotations;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using UnityEngine;

public class Goat : TriggeredLevelObject
{
   [SerializeField] private bool isCyclic;
   //Input all jump points 
   [SerializeField] private List<Transform> jumpPoints;

   private int indx;

   private GoatPoint currentPoint;
   
   private void OnEnable()
   {
      levelObject = GetComponent<LevelObject>();
   }

   protected override void Start()
   {
      base.Start();
      // jumpPoints[0] is the starting point, so the list must be non-empty and every entry must
      // carry a GoatPoint.
      currentPoint = jumpPoints[0].GetComponent<GoatPoint>();
      currentPoint.GetComponent<Collider2D>().enabled = false;
   }

   protected override void TriggeredEvent(LevelObjectEvent obj)
   {
      if (obj.Target.CurrentStateName == "Check")
      {
         var isLanded = false;
         for (var i = 0; i < jumpPoints.Count; i++)
         {
            var point = jumpPoints[i].GetComponent<GoatPoint>();
            if (!point.IsFree) continue;
            if (currentPoint == point) continue;
            // Example: with current A, B not free and C free, indx becomes 2.
            indx = i;
            isLanded = true;
            point.CancelTask();
            point.SetGoat(levelObject);
            break;
         }

         if (isLanded)
         {
            levelObject.CurrentStateName = "Teleporting";
            AnimatePoint();
         }
         else
            levelObject.CurrentStateName = "Charmed";
      }

      if (obj.Target.CurrentStateName == "Teleported")
      {
         Jump();
      }
   }

   void AnimatePoint()
   {
      currentPoint.PlayAnimation();
   }
   
   void Jump()
   {
      transform.position = jumpPoints[indx].position;
      levelObject.CurrentStateName = "Grounded";

      // Without isCyclic the point just left is not set free and its collider stays disabled.
      if (isCyclic)
      {
         //назад
         currentPoint.GetComponent<Collider2D>().enabled = true;
         currentPoint.SetFree();
      }
      
      currentPoint = jumpPoints[indx].GetComponent<GoatPoint>();
      currentPoint.GetComponent<Collider2D>().enabled = false;
   }
}
