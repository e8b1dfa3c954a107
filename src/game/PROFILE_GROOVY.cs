using UnityEngine;
namespace game {
	/// <summary>
	/// What checkProfile finds in a profile file. The values are those of READ_PROFILE_RESULT:
	/// only _OK lets the profile be listed.
	/// </summary>
	public enum PROFILE_GROOVY
	{
		_OK = 0,
		_FILE_NOT_FOUND = 1,
		_HASH_NOT_FOUND = 2,
		_HASH_DOES_NOT_MATCH = 3
	}
}
