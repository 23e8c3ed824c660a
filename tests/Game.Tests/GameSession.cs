using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace Game.Tests
{
    /// <summary>
    /// The game started as the host starts it, in an application domain of its own, so each test
    /// gets fresh singletons. Run feeds it the start's commands; Invoke runs a static method of a
    /// test class inside that domain. Output is what the game printed since the last call.
    /// </summary>
    public class GameSession : MarshalByRefObject, IDisposable
    {
        /// <summary>
        /// The host's game status: level 3, board 一心一意 and 意气风发 with 心 and 气 to fill, 5 lives.
        /// </summary>
        public const string Status = "send OnGetGameStatusSuccessEvent {\"user_name\":\"Ann\",\"head_img_url\":\"\",\"current_coin_value\":1200,\"cash_ratio\":10000,\"ingot_ratio\":10000,\"highest_level\":3,\"current_idiom_content\":\"{\\\"一心一意\\\":[1,2,3,4],\\\"意气风发\\\":[4,13,22,31]}\",\"current_idiom_answer\":\"心:2,气:13\",\"current_power\":5,\"max_power\":10,\"power_up_last_time\":3,\"power_up_interval\":300,\"user_unlock_level\":2,\"cash_cow_unlock_level\":1,\"house_unlock_level\":1,\"car_unlock_level\":1,\"luck_bag_switch\":true,\"luck_bag_interval_level\":2,\"future_first_reward_level\":5,\"future_first_reward_type\":1,\"future_first_reward_skin_level\":3}";
        public const string LoadLevel = "send OnLoadNextLevelEvent {\"red_packet_prop_count\":0,\"cross_word_bubble_type\":0}";
        /// <summary>The host's answer to a finished level 3: level 4 is 一帆风顺, rewards at levels 5 and 10.</summary>
        public const string Upgrade = "send OnUpgradeLevelEvent {\"current_level\":4,\"current_idiom_content\":\"{\\\"一帆风顺\\\":[1,2,3,4]}\",\"current_idiom_answer\":\"帆:2\",\"future_first_reward_level\":5," +
            "\"future_first_reward_type\":1,\"future_first_reward_skin_level\":3,\"future_second_reward_level\":10,\"future_second_reward_type\":5,\"future_second_reward_skin_level\":0}";

        private AppDomain m_domain;
        private GameSession m_remote;
        private StringWriter m_out;
        private Host.Program m_program;

        public static GameSession Start(bool gm = false)
        {
            AppDomain domain = AppDomain.CreateDomain("game" + Guid.NewGuid(), null, AppDomain.CurrentDomain.SetupInformation);
            var remote = (GameSession)domain.CreateInstanceAndUnwrap(typeof(GameSession).Assembly.FullName, typeof(GameSession).FullName);
            remote.Boot(gm);
            return new GameSession { m_domain = domain, m_remote = remote };
        }

        public void Boot(bool gm)
        {
            m_out = new StringWriter();
            Console.SetOut(m_out);
            m_program = new Host.Program(gm);
            m_program.Step();
        }

        /// <summary>
        /// The start's commands, one a line, each after a frame as the start takes them.
        /// </summary>
        public string Run(string commands)
        {
            if (m_remote != null)
            {
                return m_remote.Run(commands);
            }
            foreach (string line in commands.Split('\n'))
            {
                m_program.Step();
                m_program.Execute(line);
            }
            return Output();
        }

        public string Invoke(Type type, string method)
        {
            if (m_remote != null)
            {
                return m_remote.Invoke(type, method);
            }
            type.GetMethod(method, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, null);
            return Output();
        }

        private string Output()
        {
            string text = m_out.ToString();
            m_out.GetStringBuilder().Clear();
            return text;
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        public void Dispose()
        {
            if (m_domain != null)
            {
                AppDomain.Unload(m_domain);
                m_domain = null;
            }
        }
    }
}
