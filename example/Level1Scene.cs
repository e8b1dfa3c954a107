using System.Collections.Generic;
using game;
using Interactable;
using UnityEngine;
using static Example.LevelCommon;

namespace Example
{
    /// <summary>
    /// Level_1, the camp: the level's common parts, roads from the workers' home along y = 0 with a
    /// branch to each object, and its staged objects: a berry bush (free food, carried home), a
    /// forest (wood, carried to the sawmill), the sawmill (a RefiningBuilding of wood, repaired for
    /// a goal), a field that grows with no walking worker (E_TIME; its food drops to collect), the
    /// house (two workers, the other goal; its goal sprite is named by the award it counts,
    /// ach_city) and stones on the road, a danger that workers go round until they clear it.
    /// </summary>
    public static class Level1Scene
    {
        public static void Register()
        {
            Host.RegisterScene("Level_1", Build);
        }

        static void Build()
        {
            Sprite houseGoal = Art.Blank("ach_city");
            Sprite sawmillGoal = Art.Blank("level1_sawmill_goal");
            Settings settings = new Settings
            {
                DialogKey = "level1_dialog",
                GoldTime = 120,
                Goals = new List<CObective> {
                    new CObective { dict_text = "level1_goal_house", need_count = 1, resource = houseGoal },
                    new CObective { dict_text = "level1_goal_sawmill", need_count = 1, resource = sawmillGoal } },
                Skills = new List<CLevelConfig.Skill> {
                    new CLevelConfig.Skill { skill = E_SKILL_TYPE.E_SKILL_FAST_SPEED, needTime = 10 },
                    new CLevelConfig.Skill { skill = E_SKILL_TYPE.E_SKILL_FREEZE, needTime = 20 },
                    new CLevelConfig.Skill { skill = E_SKILL_TYPE.E_SKILL_PLUS_RES_3, needTime = 30 },
                    new CLevelConfig.Skill { skill = E_SKILL_TYPE.E_SKILL_MORE_RES, needTime = 40 } },
                Home = new Vector3(-6, 0, 0),
                Workers = 2,
                // 0 home, 1-3 the road along y = 0, 4 bush, 5 forest, 6 sawmill, 7 field, 8 house, 9 the road's east end,
                // 10 the stones between 2 and 3 (until they are cleared the road goes round by 7 and 8)
                RoadPoints = new[] { new Vector3(-6, 0), new Vector3(-3, 0), new Vector3(0, 0), new Vector3(3, 0), new Vector3(-3, 3), new Vector3(0, 3), new Vector3(3, 3), new Vector3(0, -3), new Vector3(3, -3), new Vector3(6, 0), new Vector3(1.5f, 0) },
                RoadEdges = new[] { 0, 1, 1, 2, 2, 10, 10, 3, 1, 4, 2, 5, 3, 6, 2, 7, 3, 8, 7, 8, 3, 9 },
            };
            Parts p = AddCommon(settings);
            MenuScenes.LevelGuide(p.UI);
            Sprite[] r = p.Resources;

            AddStaged("bush", new Vector3(-3, 3.4f), "level1_bush", 0,
                Stage("gather", null, Res(r[Food], 10), 2f, Need(E_PEOPLE_TYPE.E_WORKER, "Gather")));

            AddStaged("forest", new Vector3(0, 3.4f), "level1_forest", 0,
                Stage("chop", Res(r[Food], 5), Res(r[Wood], 10), 3f, Need(E_PEOPLE_TYPE.E_WORKER, "Chop")));

            InteractableObject sawmill = AddStaged("sawmill", new Vector3(3, 3.4f), "level1_sawmill", -1,
                Stage("repair", Res(r[Wood], 10), Res(r[Gold], 5, sawmillGoal, 1), 3f, Need(E_PEOPLE_TYPE.E_WORKER, "Build")));
            sawmill.gameObject.AddComponent<RefiningBuilding>().refiningResource = r[Wood];

            InteractableObject field = AddStaged("field", new Vector3(0, -3.4f), "level1_field", -1,
                Stage("grow", Res(r[Food], 5), Res(r[Food], 15), 3f, Need(E_PEOPLE_TYPE.E_TIME, "Idle")));
            field.gameObject.AddComponent<DropIncomController>();

            State clear = Stage("clear", null, Res(r[Stone], 10), 3f, Need(E_PEOPLE_TYPE.E_WORKER, "Dig"));
            InteractableObject stones = AddStaged("stones", new Vector3(1.5f, 0.3f), "level1_stones", -1, clear);
            Set(stones, "dangerWeight", 1);
            clear.interaction.EndInteraction.AddListener(Deactivate(stones.transform.Find("image").gameObject));

            AddStaged("house", new Vector3(3, -3.4f), "level1_house", -1,
                Stage("build", Res(r[Wood], 10, r[Food], 10), Res(r[Gold], 10, houseGoal, 1), 4f,
                    Need(E_PEOPLE_TYPE.E_WORKER, "Build"), Need(E_PEOPLE_TYPE.E_WORKER, "Build")));

            Effects.AddToLevel();
        }
    }
}
