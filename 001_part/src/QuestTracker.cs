using UnityEngine;

/// <summary>
/// Keeps up to two live quests, a primary and an ancillary, as a single instance that persists
/// across scene loads.
/// </summary>
public class QuestTracker : MonoBehaviour {

    public static QuestTracker instance = null;
    
    const float timeBetweenQuests = 2.0f;

    private Quest lastQuest;

    public Quest primaryQuest;
    public Quest ancillaryQuest;
    
    /// <summary>
    /// 0 means no quest has been issued, 1 means only the primary exists, and 2 means both exist.
    /// It is static so it survives the tracker being recreated.
    /// </summary>
    public static int state;
    private bool running = false;   // Is the quest tracker currently running.

    
    private bool primaryTriggered = false;  // Is the primary quest complete.
    private bool ancillaryTriggered = false; // Is the ancillary quest complete.
    
    /// <summary>
    /// Static so a pending replacement delay survives a reload. Start resumes any timer still above
    /// zero.
    /// </summary>
    public static float primaryTimer = 0.0f;
    public static float ancillaryTimer = 0.0f;

    // Wait for the campaign level to be loaded.
    private void OnLevelWasLoaded() {

        // Levels below 3 get no tracker. Clearing instance lets a later tracker claim the slot.
        if (Application.loadedLevel < 3) {

            instance = null;
            UnityEngine.Object.Destroy(gameObject);
        }
    }

    private void Awake() {
        // There are instances of the quest tracker in the urban and campaign level array.
        // If there is no instance we destroy the bits from the other levels
        // set ourselves as the instance.
        // If there is an instance then we have just loaded the level so we get rid of the recently loaded version.
        if(instance == null)
            instance = this;
        else {
            // Returning here keeps the duplicate from being marked DontDestroyOnLoad.
            Object.Destroy(gameObject);
            return;
        }
            
        // Make sure the tracker sticks around.
        Object.DontDestroyOnLoad(gameObject);

       
    }

    private void Start() {
        
        if(state > 0) {
            running = true;

            if(primaryTimer > 0.0f)
                primaryTriggered = true;

            if(ancillaryTimer > 0.0f)
                ancillaryTriggered = true;

            // The tracker's quests are the icons named after their category (QuestGenerator),
            // skirmishes included: the primary second to last and the ancillary last, the order
            // RunQuests and MoveQuests add them.
            System.Collections.Generic.List<TaskNode> mLive = Game.mIcons.FindAll(t => t.sTaskName != null && System.Enum.IsDefined(typeof(QuestCategory), t.sTaskName));
            if(state == 2 && mLive.Count > 1) {
                // Reset the quests that were in progress last time we played.
                primaryQuest    = new Quest(mLive[mLive.Count - 2]);
                ancillaryQuest  = new Quest(mLive[mLive.Count - 1]);
            }
            else if(mLive.Count > 0) {
                primaryQuest    = new Quest(mLive[mLive.Count - 1]);
            }
        }
    }

    /// <summary>
    /// The first call fills the primary slot, and later calls fill the ancillary slot. Skirmishes
    /// go to Game.mBattles and all other categories to Game.mQuests. Every quest also goes to
    /// Game.mIcons.
    /// </summary>
    public void RunQuests() {

        if(primaryQuest == null) {

            // Create new quest to give to the player and call it the primary.
            primaryQuest = GetNewQuest();

            if(primaryQuest.category != QuestCategory.Skirmish) {
                Game.mQuests.Add(primaryQuest.task);
            }
            else {

                // Read before Add, this is the index the new battle will occupy.
                FormBattle.nBattleIndex = Game.mBattles.Count;
                Game.mBattles.Add(primaryQuest.task);
            }


            Game.mIcons.Add(primaryQuest.task);

            state = 1;
        }
        else {

            // Create new a new quest for the player to complete.
            ancillaryQuest =  GetNewQuest();

            if(ancillaryQuest.category != QuestCategory.Skirmish) {
                Game.mQuests.Add(ancillaryQuest.task);
            }
            else {

                FormBattle.nBattleIndex = Game.mBattles.Count;
                Game.mBattles.Add(ancillaryQuest.task);
            }
            

            Game.mIcons.Add(ancillaryQuest.task);

            state = 2;
        }

        running = true;
    } 

    private void Update() {
        // If the quests aren't running then we shouldn't do anything.
        if(!running) return;

        // Primary Quest Timer Logic
        if(primaryTriggered) {

            primaryTimer -= Time.deltaTime;

            if(primaryTimer <= 0.0f) {
                // We have finished the timer, give the timer a few seconds to return for the player to see.
                primaryTimer = 0.0f;
                primaryTriggered = false;
                
                // The replacement is delayed until the timer runs out, so a completed quest stays
                // visible in the meantime.
                MoveQuests(primaryQuest);
            }
        }

        // Ancillary Quest Timer Logic
        if(ancillaryTriggered) {

            ancillaryTimer -= Time.deltaTime;

            if(ancillaryTimer <= 0.0f) {
                // We have finished the timer, give the timer a few seconds to return for the player to see.
                ancillaryTimer = 0.0f;
                ancillaryTriggered = false;
                
                MoveQuests(ancillaryQuest);
            }
        }

        // If the primary quest is complete then we should start the timer.
        if(primaryQuest != null && primaryQuest.task.completed && !primaryTriggered) { 
            primaryTriggered = true;
            // Once a quest completes, its replacement comes 120 seconds later.
            primaryTimer = 120.0f;
            // Only one timer starts per frame, so a completed ancillary quest is picked up on a
            // later frame.
            return;
        }
        
        // If the ancillary quest is complete then we should start the timer.
        if(ancillaryQuest != null && ancillaryQuest.task.completed && !ancillaryTriggered) {
            ancillaryTriggered = true;
            ancillaryTimer = 120.0f;
            return;
        }
    }

    /// <summary>
    /// Shuffles the Quests down when one is completed and adds a new Quest to the ancillary slot.
    /// </summary>
    /// <param name="lastCompleted">The Quest that was completed.</param>
    public void MoveQuests(Quest lastCompleted) {

        // When the primary finishes, the ancillary moves up to primary. Either way the ancillary
        // slot is refilled below.
        if(primaryQuest == lastCompleted) {
            // The ancillary moves up with its timer; the ancillary slot is refilled untimed.
            primaryTriggered = ancillaryTriggered;
            primaryTimer = ancillaryTimer;
            ancillaryTriggered = false;
            ancillaryTimer = 0.0f;
            // Remembered so that GetNewQuest avoids repeating this category next time.
            lastQuest = primaryQuest;
            primaryQuest    = ancillaryQuest;

        }
        else if(ancillaryQuest == lastCompleted) {
            ancillaryTriggered = false;
            lastQuest = ancillaryQuest;
        }

        // Create new a new quest for the player to complete.
        ancillaryQuest =  GetNewQuest();

        if(ancillaryQuest.category != QuestCategory.Skirmish)
            Game.mQuests.Add(ancillaryQuest.task);
        else {
            FormBattle.nBattleIndex = Game.mBattles.Count;
            Game.mBattles.Add(ancillaryQuest.task);
        }

        Game.mIcons.Add(ancillaryQuest.task);
        
    }

    /// <summary>
    /// Generates a new Quest for the player to complete.
    /// </summary>
    /// <returns>The new quest.</returns>
    public Quest GetNewQuest() {
        // The cast requires QuestCategory to have an int underlying type. The random index is then
        // used as the category value, so the values must run from 0 upward without gaps.
        int[] values = (int[])System.Enum.GetValues(typeof(QuestCategory));

        // No QuestCategories added so just use skirmish as the quest.
        if(values.Length <= 1)
            return new Quest(QuestCategory.Skirmish);

        // QuestCategories added so lets run a few random generations in an effort to break up the quest types.
        int index = Random.Range(0, values.Length);
        
        if(lastQuest != null) {
            // Rerolls until the category differs from the last completed one. With two or more
            // categories this ends, but the number of rolls is not bounded.
            while(index == (int)lastQuest.category) {
                index = Random.Range(0, values.Length);
            }
        }

        return new Quest((QuestCategory)index);
    }

}
