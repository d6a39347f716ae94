// Stand-in for the game's HTTP server (not here): its endpoints, one method each; the table maps "Controller/Action" to the method.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class GameServer
    {
        const string Never = "2018-01-01 00:00:00";
        readonly Random random = new();
        List<(int kind, int id, int rarity)> items;

        Dictionary<string, Func<NameValueCollection, JObject>> Endpoints() => new()
        {
            ["General/GetGeneralList"] = GetGeneralList,
            ["User/Register"] = Register,
            ["User/Login"] = Login,
            ["Referrer/SendReferrer"] = SendReferrer,
            ["Box/GettBoxMstList"] = GetBoxMstList,
            ["Tips/GetTips"] = GetTips,
            ["DataBaseVersion/DataBaseVersioinCheck"] = DataBaseVersionCheck,
            ["UserTbl/GetHomeInfo"] = GetHomeInfo,
            ["UserTbl/UpdateUserInfo"] = UpdateUserInfo,
            ["UserTbl/VideoCoinCheckTime"] = f => TimeReply(User(f, "generateId"), "videoCoinTime", "video_coin_time", false),
            ["UserTbl/VideoCoinTimeUpdate"] = f => TimeReply(User(f, "generateId"), "videoCoinTime", "video_coin_time", true),
            ["UserTbl/FreeBoxCheckTime"] = f => TimeReply(User(f, "generateId"), "freeBoxTime", "free_box_time", false),
            ["UserTbl/FreeBoxTimeUpdate"] = f => TimeReply(User(f, "generateId"), "freeBoxTime", "free_box_time", true),
            ["DailySale/GetDailySale"] = f => DailySaleReply(User(f, "generateId")),
            ["DailySale/UpdateDailySale"] = UpdateDailySale,
            ["Box/GetRewardBox"] = f => BoxReply(User(f, "generateId")),
            ["Box/UpdateRewardBox"] = UpdateRewardBox,
            ["Box/UpdateRewardBoxNonOpen"] = UpdateRewardBoxNonOpen,
            ["Box/GetSelectBoxMst"] = GetSelectBoxMst,
            ["BoxOpen/GetItemOpenBox"] = GetItemOpenBox,
            ["GameHistory/InsertBattleResult"] = f => History(f, "InsertBattleResult"),
            ["GameHistory/InsertDiamondGet"] = f => History(f, "InsertDiamondGet"),
            ["GameHistory/InsertDiamondUse"] = f => History(f, "InsertDiamondUse"),
            ["GameHistory/InsertBoxOpen"] = f => History(f, "InsertBoxOpen"),
            ["GameHistory/InsertShopDaily"] = f => History(f, "InsertShopDaily"),
            ["GameHistory/InsertLevelUp"] = f => History(f, "InsertLevelUp"),
            ["GameHistory/InsertVideo"] = f => History(f, "InsertVideo"),
            ["Present/GetPresentList"] = GetPresentList,
            ["Present/GetPresent"] = GetPresent,
            ["Incentive/GetIncentive"] = GetIncentive,
            ["FeedBack/Send"] = SendFeedBack,
            ["Takeover/Register"] = TakeoverRegister,
            ["Takeover/LoadData"] = f => TakeoverReply(TakeoverLoad(f)),
            ["Takeover/UpdateData"] = TakeoverUpdateData,
            ["Takeover/CheckName"] = f => TakeoverReply(null, NameFree(f["name"]) ? 0 : 1),
            ["Takeover/CheckPassword"] = f => TakeoverReply(null, TakeoverOf(f, "password") != null ? 1 : 0),
            ["Takeover/UpdateName"] = TakeoverUpdateName,
            ["Takeover/UpdatePassword"] = TakeoverUpdatePassword,
        };

        static JObject Fields(NameValueCollection form)
        {
            var row = new JObject();
            foreach (string key in form.Keys) if (key != null) row[key] = form[key];
            return row;
        }

        static JToken Text(JToken value) => value?.DeepClone() ?? JValue.CreateNull();

        static JObject At(JObject row, string key) => row[key] as JObject ?? (JObject)(row[key] = new JObject());

        static JArray ListAt(JObject row, string key) => row[key] as JArray ?? (JArray)(row[key] = new JArray());

        JObject GetGeneralList(NameValueCollection form) => new() { ["generalList"] = seed["generalList"].DeepClone() };

        JObject Register(NameValueCollection form)
        {
            var generateId = Guid.NewGuid().ToString("N");
            var row = Fields(form);
            row["id"] = (int)state["nextUserId"];
            row["generate_id"] = generateId;
            row["register_time"] = Now();
            row["login_count"] = 0;
            state["nextUserId"] = (int)row["id"] + 1;
            Users[generateId] = row;
            return new() { ["user"] = new JObject { ["generateId"] = generateId } };
        }

        JObject Login(NameValueCollection form)
        {
            var row = User(form, "generate_id");
            row["login_count"] = (int)row["login_count"] + 1;
            row["last_login"] = Now();
            row["app_ver"] = form["app_ver"];
            return new() { ["user"] = new JObject { ["generateId"] = (string)row["generate_id"] } };
        }

        JObject SendReferrer(NameValueCollection form)
        {
            var referrer = Fields(form);
            referrer.Remove("generate_id");
            referrer["time"] = Now();
            User(form, "generate_id")["referrer"] = referrer;
            return new();
        }

        JObject GetBoxMstList(NameValueCollection form) => new() { ["boxMstList"] = seed["boxMstList"].DeepClone() };

        JObject GetTips(NameValueCollection form) => new() { ["TipsList"] = seed["tipsList"].DeepClone() };

        JObject DataBaseVersionCheck(NameValueCollection form) =>
            new() { ["dataBaseVersion"] = new JObject { ["i"] = seed["dataBaseVersion"] } };

        JObject GetHomeInfo(NameValueCollection form)
        {
            var row = User(form, "generateId");
            return new()
            {
                ["getHomeInfo"] = new JObject
                {
                    ["i"] = row["id"], ["gi"] = row["generate_id"],
                    ["vct"] = (string)row["video_coin_time"] ?? Never, ["fbt"] = (string)row["free_box_time"] ?? Never,
                    ["bs"] = Text(row["box_reward_slot"]), ["ds"] = Text(row["daily_sale"]),
                },
            };
        }

        JObject UpdateUserInfo(NameValueCollection form)
        {
            var row = User(form, "generate_id");
            foreach (var field in Fields(form).Properties()) if (field.Name != "generate_id") row[field.Name] = field.Value;
            row["update_time"] = Now();
            return new() { ["user"] = new JObject { ["generateId"] = row["generate_id"] } };
        }

        /// <summary>The user's video-coin or free-box time (set to now first when update), as {dto: {id, generate_id, field}}.</summary>
        static JObject TimeReply(JObject row, string dto, string field, bool update)
        {
            var now = Now();
            if (update) row[field] = now;
            return new()
            {
                [dto] = new JObject { ["id"] = row["id"], ["generate_id"] = row["generate_id"], [field] = (string)row[field] ?? Never },
                ["serverDateTime"] = now,
            };
        }

        static JObject DailySaleReply(JObject row) => new()
        {
            ["dailySale"] = new JObject { ["id"] = row["id"], ["generate_id"] = row["generate_id"], ["daily_sale"] = Text(row["daily_sale"]) },
        };

        JObject UpdateDailySale(NameValueCollection form)
        {
            var row = User(form, "generateId");
            row["daily_sale"] = form["dailySaleSt"] ?? "";
            return DailySaleReply(row);
        }

        static JObject BoxReply(JObject row) => new()
        {
            ["box"] = new JObject { ["id"] = row["id"], ["generateid"] = row["generate_id"], ["boxrewardslot"] = Text(row["box_reward_slot"]) },
        };

        JObject UpdateRewardBox(NameValueCollection form)
        {
            var row = User(form, "generateId");
            var now = Now();
            row["box_reward_slot"] = form["boxRewardSt"] + now;
            var reply = BoxReply(row);
            reply["serverDateTime"] = now;
            return reply;
        }

        JObject UpdateRewardBoxNonOpen(NameValueCollection form)
        {
            var row = User(form, "generateId");
            row["box_reward_slot"] = form["boxRewardSt"] + form["openTime"];
            return BoxReply(row);
        }

        JObject BoxMst(NameValueCollection form, string field) =>
            int.TryParse(form[field], out var id) ? (JObject)seed["boxMstList"].FirstOrDefault(b => (int)b["i"] == id) : null;

        JObject GetSelectBoxMst(NameValueCollection form)
        {
            User(form, "generateId");
            return new() { ["boxMst"] = BoxMst(form, "id")?.DeepClone() ?? throw new Refuse(404, "unknown box '" + form["id"] + "'") };
        }

        /// <summary>Draws a box's rewards: "kinds_ids_counts" (kind 0 coins, 1 diamonds, 2 character, 3 equipment, 4 ball cards).</summary>
        JObject GetItemOpenBox(NameValueCollection form)
        {
            var row = User(form, "generateId");
            var box = BoxMst(form, "boxid");
            if (box == null) return new() { ["reward"] = "error" };
            var rewards = new List<int[]> { new[] { 0, 0, random.Next((int)box["cmin"], (int)box["cmax"] + 1) } };
            var diamonds = random.Next((int)box["dmin"], (int)box["dmax"] + 1);
            if (diamonds > 0) rewards.Add(new[] { 1, 0, diamonds });
            for (int card = 0; card < (int)box["card"]; card++)
            {
                var roll = random.Next(100);
                var rarity = roll < (int)box["rare2"] ? 2 : roll < (int)box["rare2"] + (int)box["rare1"] ? 1 : 0;
                var pool = Items().Where(x => x.rarity == rarity).ToList();
                while (pool.Count == 0 && rarity-- > 0) pool = Items().Where(x => x.rarity == rarity).ToList();
                if (pool.Count == 0) break;
                var item = pool[random.Next(pool.Count)];
                var stack = rewards.Find(r => r[0] == item.kind && r[1] == item.id);
                if (stack != null) stack[2]++;
                else rewards.Add(new[] { item.kind, item.id, 1 });
            }
            var reward = string.Join("_", Enumerable.Range(0, 3).Select(k => string.Join(",", rewards.Select(r => r[k]))));
            ListAt(row, "box_opens").Add(new JObject { ["boxid"] = box["i"], ["reward"] = reward, ["time"] = Now() });
            return new() { ["reward"] = reward };
        }

        /// <summary>The game's items (the master data it ships in Resources/MstDatas.json) by reward kind.</summary>
        List<(int kind, int id, int rarity)> Items()
        {
            if (items != null) return items;
            var mst = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "MstDatas.json")));
            return items = new[] { (2, "characterMsts"), (3, "equipmentsMsts"), (4, "ballMsts") }
                .SelectMany(t => mst[t.Item2].Select(x => (t.Item1, (int)x["id"], (int)x["rarity"]))).ToList();
        }

        JObject History(NameValueCollection form, string action)
        {
            var entry = Fields(form);
            entry.Remove("generate_id");
            entry.AddFirst(new JProperty("action", action));
            entry["time"] = Now();
            ListAt(User(form, "generate_id"), "history").Add(entry);
            return new();
        }

        JObject GetPresentList(NameValueCollection form)
        {
            var received = At(User(form, "generate_id"), "presents");
            return new()
            {
                ["presentList"] = new JArray(seed["presents"]?.Select(p => new JObject((JObject)p)
                {
                    ["is_pending"] = received[(string)p["id"]] == null ? 1 : 0,
                    ["get_time"] = (string)received[(string)p["id"]] ?? "",
                }) ?? Enumerable.Empty<JObject>()),
            };
        }

        JObject GetPresent(NameValueCollection form)
        {
            var received = At(User(form, "generate_id"), "presents");
            var ids = (form["ids"] ?? "").Split(',');
            foreach (var id in ids)
            {
                if (seed["presents"]?.Any(p => (string)p["id"] == id) != true) throw new Refuse(404, "unknown present '" + id + "'");
                if (received[id] != null) throw new Refuse(409, "present " + id + " already received");
            }
            foreach (var id in ids) received[id] = Now();
            return new();
        }

        JObject GetIncentive(NameValueCollection form)
        {
            User(form, "generate_id");
            if (seed["incentive"] is not JObject incentive) return new() { ["incentive"] = null };
            var language = int.TryParse(form["language"], out var l) && l >= 0 && l < 4 ? l : 1;
            var reply = new JObject(incentive);
            foreach (var text in new[] { "title", "message", "textOk", "textNg" })
                reply[text] = incentive[text] is JArray texts ? texts[Math.Min(language, texts.Count - 1)] : incentive[text];
            return new() { ["incentive"] = reply };
        }

        JObject SendFeedBack(NameValueCollection form)
        {
            var entry = Fields(form);
            entry.Remove("generate_id");
            entry["time"] = Now();
            ListAt(User(form, "generate_id"), "feedback").Add(entry);
            return new() { ["result"] = 1 };
        }

        JObject Takeovers => At(state, "takeovers");

        /// <summary>The device's takeover record (by uid), when the password field (if any) matches.</summary>
        JObject TakeoverOf(NameValueCollection form, string password = null) =>
            !string.IsNullOrEmpty(form["uid"]) && Takeovers[form["uid"]] is JObject t && (password == null || (string)t["password"] == form[password]) ? t : null;

        static JObject TakeoverReply(JObject record, int result = 0) => new()
        {
            ["takeover"] = record == null ? null : new JObject { ["uid"] = record["uid"], ["name"] = record["name"], ["data"] = record["data"] },
            ["result"] = record != null ? 1 : result,
        };

        IEnumerable<JObject> TakeoverRecords => Takeovers.Properties().Select(p => (JObject)p.Value);

        bool NameFree(string name) => !string.IsNullOrEmpty(name) && !TakeoverRecords.Any(t => (string)t["name"] == name);

        JObject NewUid(JObject record)
        {
            Takeovers.Remove((string)record["uid"] ?? "");
            record["uid"] = Guid.NewGuid().ToString("N");
            Takeovers[(string)record["uid"]] = record;
            return record;
        }

        JObject TakeoverRegister(NameValueCollection form)
        {
            if (!NameFree(form["name"]) || string.IsNullOrEmpty(form["password"])) return TakeoverReply(null);
            return TakeoverReply(NewUid(new JObject
            {
                ["name"] = form["name"], ["password"] = form["password"], ["data"] = form["data"] ?? "",
                ["generate_id"] = form["generate_id"], ["time"] = Now(),
            }));
        }

        /// <summary>The record of the device's uid; or, given an ID and its password, that record moved to a new uid
        /// (the data is taken over: the old device's uid is no longer valid).</summary>
        JObject TakeoverLoad(NameValueCollection form)
        {
            if (TakeoverOf(form) is JObject own) return own;
            var named = TakeoverRecords.FirstOrDefault(t => (string)t["name"] == form["name"]);
            if (named == null || string.IsNullOrEmpty(form["password"]) || (string)named["password"] != form["password"]) return null;
            named["generate_id"] = form["generate_id"];
            return NewUid(named);
        }

        JObject TakeoverUpdateData(NameValueCollection form)
        {
            var record = TakeoverOf(form);
            if (record == null) return TakeoverReply(null);
            record["data"] = form["data"] ?? "";
            record["time"] = Now();
            return TakeoverReply(record);
        }

        JObject TakeoverUpdateName(NameValueCollection form)
        {
            var record = TakeoverOf(form, "password");
            if (record == null || !NameFree(form["name"])) return TakeoverReply(null);
            record["name"] = form["name"];
            return TakeoverReply(record);
        }

        JObject TakeoverUpdatePassword(NameValueCollection form)
        {
            var record = TakeoverOf(form, "password");
            if (record == null || string.IsNullOrEmpty(form["new_password"])) return TakeoverReply(null);
            record["password"] = form["new_password"];
            return TakeoverReply(record);
        }
    }
}
