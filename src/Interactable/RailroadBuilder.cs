/*
 * Provides direction helpers for rail pieces over eight compass directions spaced 45 degrees
 * apart, and looks up piece prefabs stored three per direction.
 */
using System.Collections.Generic;
using UnityEngine;
using Interactable;

namespace Interactable
{
	public class RailroadBuilder : MonoBehaviour
	{
		public enum Direction
		{
			E_LEFT, E_LEFT_UP, E_UP, E_RIGHT_UP, E_RIGHT, E_RIGHT_DOWN, E_DOWN, E_LEFT_DOWN
		}

        [SerializeField] public Direction StartDirection;
        [SerializeField] public float coefX = 1f;
		/// <summary>
		/// Ordered per direction as left turn, straight, right turn, so all eight directions need
		/// 24 entries; E_UP (2) uses entries 6, 7 and 8.
		/// </summary>
		[SerializeField] private List<Transform> RoadPiecePrefabs = new List<Transform>();

        public static float GetAngle(Direction d) { return (int)d * 45; }
		
		public static bool IsVertical(Direction d)
		{
			return (d == Direction.E_UP || d == Direction.E_DOWN); 
		}
		
		public static bool IsHorizontal(Direction d)
		{
			return (d == Direction.E_LEFT || d == Direction.E_RIGHT); 
		}
		
		public static Direction GetLeftTurn(Direction d)
		{
			// Adding 7 and wrapping steps one direction backwards: E_LEFT (0) becomes E_LEFT_DOWN
			// (7).
			Direction temp = d + 7;
			if (temp > Direction.E_LEFT_DOWN) temp -= 8;
			return temp;
		}
		
		public static Direction GetRightTurn(Direction d)
		{
			// E_LEFT_DOWN (7) wraps to E_LEFT (0).
			Direction temp = d + 1;
			if (temp > Direction.E_LEFT_DOWN) temp -= 8;
			return temp;
		}
		
		public Transform GetPrefabPieceToLeft(Direction d)
		{
			return RoadPiecePrefabs[(int)d * 3];
		}
		
		public Transform GetPrefabPieceToRight(Direction d)
		{
			return RoadPiecePrefabs[(int)d * 3 + 2];
		}
		
		public Transform GetPrefabPiece(Direction d)
		{
			return RoadPiecePrefabs[(int)d * 3 + 1];
		}
		
		void Start()
		{

		}
		
		void Update()
		{

		}
	}
}
