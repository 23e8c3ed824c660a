/// <summary>
/// A plain container of player state: coins, cash and ingot ratios, levels, current idiom, power
/// and its refill timing, unlock levels, luck-bag settings and the next reward. The full
/// constructor copies each argument straight into a field under a different name. For example, rmb
/// goes to cash_ratio, ingost to ingot_ratio, passlevel to highest_level, nextRemindsed to
/// power_up_last_time and roleskinlevel to user_unlock_level. The empty constructor leaves every
/// field at its default, so an instance can be filled field by field.
/// </summary>
public class GameStatusSerialClass
{
    public string user_name;
    public string head_img_url;
    public int current_coin_value;
    public int cash_ratio;
    public int ingot_ratio;
    public int highest_level;
    public string current_idiom_content;
    public string current_idiom_answer;
    public int current_power;
    public int max_power;
    public long power_up_last_time;
    public long power_up_interval;
    public int user_unlock_level;
    public int cash_cow_unlock_level;
    public int house_unlock_level;
    public int car_unlock_level;
    public bool luck_bag_switch;
    public int luck_bag_interval_level;
    public int future_first_reward_level;
    public int future_first_reward_type;
    public int future_first_reward_skin_level;
    

    public GameStatusSerialClass(string userName,string url, int coin, int rmb, int ingost, int passlevel, int life, int maxlife, long nextRemindsed, long lifeInterval,  int roleskinlevel, int treeskin, int houseskin, int mountskin, bool bagSwit, int bagLevel, int futurelevel, int futureType, int futureSkinLevel)
    {
        user_name = userName;
        head_img_url = url;
        current_coin_value = coin;
        cash_ratio = rmb;
        ingot_ratio = ingost;
        highest_level = passlevel;
        current_power = life;
        max_power = maxlife;
        power_up_last_time = nextRemindsed;
        power_up_interval = lifeInterval;
        user_unlock_level =roleskinlevel;
        cash_cow_unlock_level = treeskin;
        house_unlock_level = houseskin;
        car_unlock_level = mountskin;
        luck_bag_switch = bagSwit;
        luck_bag_interval_level = bagLevel;
        future_first_reward_level = futurelevel;
        future_first_reward_type = futureType;
        future_first_reward_skin_level = futureSkinLevel;
    }

    public GameStatusSerialClass(){ }
}
