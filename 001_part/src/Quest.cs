/// <summary>
/// One of these will be generated randomly for each slot in the quest holding area.
/// </summary>
public class Quest {
    public QuestCategory 	category;
    public TaskNode 		task;

    /// <summary>
    /// Generates a randomly generated quest.
    /// </summary>
    /// <param name="cat">Cat.</param>
    public Quest(QuestCategory cat) {
        category = cat;
        task = QuestGenerator.GenerateRandomQuest(cat);
    }

    /// <summary>
    /// This constructor loads in quests and
    /// Determines what the quest category is and sets it as appropriate
    /// </summary>
    /// <param name="taskNode">Task node.</param>
    public Quest(TaskNode taskNode) {
        task = taskNode;
        // Rebuilds the category from a loaded task. Any other verb leaves category at its enum
        // default.
        switch (taskNode.eVerb) {
            case eVerb.Battle:
                category = QuestCategory.Skirmish;
                break;

            case eVerb.Finish:
                // Build and crop tasks share the Finish verb. Only the build icon marks a build;
                // any other icon means crop.
                if (taskNode.sIcon == eTextureList.BuildIcon) {
                    category = QuestCategory.Build;
                }
                else {
                    category = QuestCategory.Crop;
                }
                break;

            case eVerb.Explore:
                category = QuestCategory.Explore;
                break;
        }
    }
}
