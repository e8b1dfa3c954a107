/*
 * Outcomes of reading a profile: success, missing file, or a missing or mismatched hash.
 */
using UnityEngine;
namespace game {
	public enum READ_PROFILE_RESULT
	{
		READ_SUCCESS = 0,
		FILE_NOT_FOUND = 1,
		HASH_NOT_FOUND = 2,
		HASH_DOES_NOT_MATCH = 3
	}
}
