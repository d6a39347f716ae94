/*
 * Registers a new user and logs in with the stored generate id. The id lives in PlayerPrefs, so
 * every User instance sees the same value. Register sends only the language and app version, and
 * the reply's user.generateId is the new id. Register does not store it, so the caller must assign
 * it to GenerateId. Login sends the stored id, which is an empty string until one is set.
 */
using System;
using JALNEDOR.Json;
using UnityEngine;

namespace JALNEDOR
{
    /// <summary>ユーザー登録とログイン</summary>
    public class User
    {
        private const string GenerateIdKey = "GenerateIdKeySave";

        /// <summary>通信用ID(端末に保存、どのインスタンスからも同じ値)</summary>
        public string GenerateId
        {
            get { return PlayerPrefs.GetString(GenerateIdKey); }
            set { PlayerPrefs.SetString(GenerateIdKey, value); }
        }

        /// <summary>新規ユーザー登録、返答のuser.generateIdが新しいID</summary>
        public JsonController<UserJson> Register(Action<UserJson> success = null, Action failure = null)
        {
            return new JsonController<UserJson>(
                Url.User("Register"),
                success,
                failure,
                "language", Application.systemLanguage.ToString(),
                "app_ver", Application.version
            );
        }

        /// <summary>ログイン、IDがtbl_userにない時は失敗</summary>
        public JsonController<UserJson> Login(Action<UserJson> success = null, Action failure = null)
        {
            return new JsonController<UserJson>(
                Url.User("Login"),
                success,
                failure,
                "generate_id", GenerateId,
                "app_ver", Application.version
            );
        }
    }

    [Serializable]
    public class UserDto
    {
        public string generateId;
    }

    [Serializable]
    public class UserJson : JsonBase
    {
        public UserDto user;
    }
}
