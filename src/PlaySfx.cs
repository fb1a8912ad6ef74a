/*
 * Plays a named sound through MasterAudio and ignores null or empty names.
 */
using UnityEngine;

public class PlaySfx : MonoBehaviour {

	public PlaySfx() { }

	public void PlaySound( string sfxName ) {
		if ( string.IsNullOrEmpty( sfxName ) )
			return;
		MasterAudio.PlaySound( sfxName );
	}
}
