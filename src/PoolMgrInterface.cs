/// <summary>
/// Pool of idle notes.
/// </summary>
public interface PoolMgrInterface {
	void ReturnNoteToPool(NoteControllerBase note);
	NoteControllerBase GetNoteFromPool(int GoType);
}
