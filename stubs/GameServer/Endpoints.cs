// Stand-in for the game's HTTP server (not here): its endpoints, one method each; the table maps "Controller/Action" to the method.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class GameServer
    {
        Dictionary<string, Func<NameValueCollection, JObject>> Endpoints() => new()
        {
            ["General/GetGeneralList"] = GetGeneralList,
            ["User/Register"] = Register,
            ["User/Login"] = Login,
            ["Referrer/SendReferrer"] = SendReferrer,
            ["Box/GettBoxMstList"] = GetBoxMstList,
            ["Tips/GetTips"] = GetTips,
            ["DataBaseVersion/DataBaseVersioinCheck"] = DataBaseVersionCheck,
        };

        static JObject Fields(NameValueCollection form)
        {
            var row = new JObject();
            foreach (string key in form.Keys) if (key != null) row[key] = form[key];
            return row;
        }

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
    }
}
