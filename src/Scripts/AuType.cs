//the sounds to choose by type (SoundEffectsController.Play_ByType); none is named yet
public enum AuType
{
}
