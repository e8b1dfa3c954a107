using System.IO;
using UnityEngine;

namespace game
{
	public static class CommonIncludes {

		/// <summary>
		/// Depth per unit of height: what stands higher on the ground plane is further away
		/// (z = y * PlaneAngle), so it is drawn behind.
		/// </summary>
		public static float PlaneAngle
		{
			get { return 1f; }
		}

		/// <summary>
		/// The turn about the vertical axis that faces a figure along a 2D direction; facing down
		/// the screen, (0,-1), is the resting pose.
		/// </summary>
		public static Quaternion DirectionByVector2(Vector2 direction)
		{
			return Quaternion.Euler(0, -Mathf.Atan2(direction.x, -direction.y) * Mathf.Rad2Deg, 0);
		}

		/// <summary>
		/// Whether a worker of the second type can do work that needs the first. No walking worker is
		/// of the time or click type, so a time slot matches only the time worker (UniversalWorkerTime).
		/// </summary>
		public static bool IsPeopleTypesEqual(E_PEOPLE_TYPE needed, E_PEOPLE_TYPE worker)
		{
			return needed == worker;
		}

		public static Sprite LoadNewSprite(string path, float pixelsPerUnit)
		{
			// Size and format are placeholders; LoadImage replaces them with the file's own.
			Texture2D texture = new Texture2D(4, 4, TextureFormat.DXT1, false);
			texture.LoadImage(File.ReadAllBytes(path));
			return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), pixelsPerUnit);
		}
	}
}
