/// <summary>
/// Cast from the server number "questType". Quests of type 7 are the secret skin quests
/// (HistoryManager.LoadData).
/// </summary>
public enum HistoryQuestType
{
    DISTANCE = 0,
    JUMP_TRUNKS = 1,
    CREEPER = 2,
    DESTROY = 3,
    PICK_UP = 4,
    SECRET_SKIN = 7
}
