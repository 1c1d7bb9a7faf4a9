// Stand-in for the Android native side (the Com.FQ.AdSdk plug-in and the Java activity behind
// AppUtils): ads, billing (answers "not bought"), theme store, redeem-code server, gift campaign
// config, market, feedback mail, GDPR, analytics and device facts. It answers on a later frame with
// GameObject.Find(target).SendMessage(method, json), as UnityPlayer.UnitySendMessage would. Its data
// files are in the output folder AdSdk/.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

namespace Com.FQ.AdSdk
{
    public static class NativeHost
    {
        /// <summary>The ad module shown as a banner (AdManager.AD_GAME_BOTTOM_BANNER); any other module is full screen.</summary>
        public const int BANNER_MODULE = 0x1EEC;
        public const int BANNER_HEIGHT = 150;
        /// <summary>Game seconds the rewarded video takes to load. A load request (4300) or a check (4303) starts
        /// loading one when none is loaded or loading; a shown video is used up.</summary>
        public const float VIDEO_LOAD_SECONDS = 3f;
        public const int SUBSCRIPTION_SKU_INDEX = 11;

        private static readonly JsonSerializerOptions sJson = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        private static bool sPayNext;
        private static bool sVideoLoading;
        private static bool sVideoReady;
        private static JsonElement sSettings;

        /// <summary>Test hook: the next purchase (4004) answers paid (arg2 = 1); later ones answer not bought again.</summary>
        public static void PayNextPurchase()
        {
            sPayNext = true;
        }

        /// <summary>Test hook: forgets the pending paid purchase and the video load, as a fresh app process.</summary>
        public static void Reset()
        {
            sPayNext = false;
            sVideoLoading = false;
            sVideoReady = false;
        }

        /// <summary>A message from the game (AppUtils.SendHostMessage).</summary>
        public static void Send(int what, int arg1, int arg2, string extra)
        {
            switch (what) {
                case 4300: // load ad
                    Player.HostLog("ad: loaded, module " + arg1);
                    Answer("AdManager", "HandleMessage", 0x10D1, arg1, 0, null);
                    LoadVideo();
                    break;
                case 4301: // show ad
                    if (arg1 == BANNER_MODULE) {
                        Player.HostLog("ad: banner shown, module " + arg1);
                        Answer("AdManager", "HandleMessage", 0x10D2, arg1, BANNER_HEIGHT, null);
                    } else {
                        Player.HostLog("ad: full screen shown and closed, module " + arg1);
                        Answer("AdManager", "HandleMessage", 0x10D3, arg1, 0, null);
                    }
                    break;
                case 4302:
                    Player.HostLog("ad: banner hidden, module " + arg1);
                    break;
                case 4303: // check rewarded video: none loaded or loading answers "not loaded" (0x10D5) and loads one
                    if (!sVideoReady && !sVideoLoading) {
                        Answer("AdManager", "HandleMessage", 0x10D5, 0, 0, null);
                        LoadVideo();
                    }
                    break;
                case 4304: // show rewarded video: watched to the end (0x10D6), which uses it up
                    if (!sVideoReady) {
                        Answer("AdManager", "HandleMessage", 0x10D5, 0, 0, null);
                        break;
                    }
                    sVideoReady = false;
                    Player.HostLog("ad: rewarded video watched, entrance " + arg1 + " level " + arg2);
                    Answer("AdManager", "HandleMessage", 0x10D6, arg1, arg2, null);
                    break;
                case 4006: // query purchase
                    Answer("BillingManager", "HandleMessage", 4005, arg1, 0, arg1 == SUBSCRIPTION_SKU_INDEX ? extra + "|0" : extra);
                    break;
                case 4004: // purchase
                    bool paid = sPayNext;
                    sPayNext = false;
                    Player.HostLog("purchase: " + extra + " (index " + arg1 + ") " + (paid ? "paid" : "not bought"));
                    Answer("BillingManager", "HandleMessage", 4005, arg1, paid ? 1 : 0,
                        !paid && arg1 == SUBSCRIPTION_SKU_INDEX ? extra + "|0" : extra);
                    break;
                case 4501: // theme store data
                    Answer("Crossword", "HandleStoreResult", 4502, arg1, 0, ReadData("theme_store.json") ?? "fail");
                    break;
                case 4112:
                    CheckRedeemCode(extra);
                    break;
                case 4108:
                case 4110:
                    Player.HostLog("market: store page opened");
                    break;
                case 4111:
                    Player.HostLog("feedback mail: " + extra);
                    break;
                case 4404: // GDPR check: consent applies and was given (device fact) answers 1
                    Player.HostLog("gdpr: " + what + " " + arg1 + " " + arg2);
                    Answer("AdManager", "HandleMessage", 4405, Setting("gdpr_consent_given").GetBoolean() ? 1 : 0, 0, null);
                    break;
                case 4408: // GDPR consent withdrawn
                    Player.HostLog("gdpr: " + what + " " + arg1 + " " + arg2);
                    Answer("AdManager", "HandleMessage", 4409, 0, 0, null);
                    break;
                default:
                    Player.HostLog((what >= 4404 && what <= 4409 ? "gdpr: " : "host: ") + what + " " + arg1 + " " + arg2 + (extra != null ? " " + extra : ""));
                    break;
            }
        }

        /// <summary>The gift campaign config named name: answers OnGetPromotionalGiftConfig on
        /// PromotionalGift with "name,json" from the data file name.json, whose numeric start_time and
        /// end_time are hours from now, with the bundle file's file:// url and its MD5 filled in.</summary>
        public static void GetPromotionalGiftConfig(string name)
        {
            string text = ReadData(name + ".json");
            if (text == null) {
                Player.HostLog("gift config: none named " + name);
                return;
            }
            JsonObject config = JsonNode.Parse(text).AsObject();
            foreach (KeyValuePair<string, JsonNode> part in config) {
                JsonObject block = part.Value as JsonObject;
                if (block == null) continue;
                foreach (string key in new string[] { "start_time", "end_time" }) {
                    double hours;
                    JsonValue value = block[key] as JsonValue;
                    if (value != null && value.TryGetValue(out hours)) {
                        block[key] = DateTime.Now.AddHours(hours).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                    }
                }
            }
            JsonObject bundle = config["AssetBundle"] as JsonObject;
            if (bundle != null) {
                string file = DataPath((string)bundle["file_name"]);
                bundle["url"] = "file://" + file;
                bundle["md5"] = File.Exists(file) ? Convert.ToHexStringLower(MD5.HashData(File.ReadAllBytes(file))) : "";
            }
            Post("PromotionalGift", "OnGetPromotionalGiftConfig", name + "," + config.ToJsonString(sJson));
        }

        /// <summary>An analytics event (AppUtils.Upload101/103): logged, no answer.</summary>
        public static void Upload(int kind, string eventName, string value, string entrance, string tab)
        {
            Player.HostLog("analytics " + kind + ": " + eventName + Field("value", value) + Field("entrance", entrance) + Field("tab", tab));
        }

        // Device facts, from AdSdk/settings.json.
        public static int VersionCode { get { return Setting("version_code").GetInt32(); } }
        public static string VersionName { get { return Setting("version_name").GetString(); } }
        public static bool HasMarket { get { return Setting("market").GetBoolean(); } }
        public static bool HasNetwork { get { return Setting("network").GetBoolean(); } }
        public static bool IsInterstitialWild { get { return Setting("interstitial_wild").GetBoolean(); } }
        /// <summary>Test hook: a device fact, so it outlives Reset: when set, it overrides the settings file's subs_show_up_on_start.</summary>
        public static bool? SubsShowUpOnStart { get; set; }
        public static bool IsSubsShowUpOnStart { get { return SubsShowUpOnStart ?? Setting("subs_show_up_on_start").GetBoolean(); } }

        private static JsonElement Setting(string key)
        {
            if (sSettings.ValueKind == JsonValueKind.Undefined) {
                sSettings = JsonDocument.Parse(ReadData("settings.json")).RootElement.Clone();
            }
            return sSettings.GetProperty(key);
        }

        private static void LoadVideo()
        {
            if (sVideoReady || sVideoLoading) {
                return;
            }
            sVideoLoading = true;
            Player.Post(delegate {
                sVideoLoading = false;
                sVideoReady = true;
                Player.HostLog("ad: rewarded video loaded");
                Deliver("AdManager", "HandleMessage", Json(0x10D4, 0, 0, null));
            }, VIDEO_LOAD_SECONDS);
        }

        /// <summary>Redeem server: the code table maps a code to "type/value" (success) or to an error
        /// (INVALID_CODE, EXPIRED, NO_REMAIN); an unknown code is INVALID_CODE, no table "fail".</summary>
        private static void CheckRedeemCode(string code)
        {
            string table = ReadData("redeem_codes.json");
            string result = "fail";
            if (table != null) {
                JsonElement entry;
                result = code != null && JsonDocument.Parse(table).RootElement.TryGetProperty(code, out entry) ? entry.GetString() : "INVALID_CODE";
            }
            bool success = result.Contains("/");
            Player.HostLog("redeem: " + code + " -> " + result);
            Answer("SupportDialog", "OnRedeemCodeChecked", 4113, success ? 1 : 0, 0, result);
        }

        private static void Answer(string target, string method, int what, int arg1, int arg2, string extra)
        {
            Post(target, method, Json(what, arg1, arg2, extra));
        }

        private static string Json(int what, int arg1, int arg2, string extra)
        {
            return "{\"what\":" + what + ",\"arg1\":" + arg1 + ",\"arg2\":" + arg2
                + ",\"extra\":" + JsonSerializer.Serialize(extra ?? "", sJson) + "}";
        }

        private static void Post(string target, string method, string arg)
        {
            Player.Post(delegate {
                Deliver(target, method, arg);
            });
        }

        private static void Deliver(string target, string method, string arg)
        {
            GameObject receiver = GameObject.Find(target);
            if (receiver == null) {
                Player.HostLog("host: no " + target + " for " + method);
                return;
            }
            receiver.SendMessage(method, arg);
        }

        private static string DataPath(string file)
        {
            return Path.Combine(AppContext.BaseDirectory, "AdSdk", file);
        }

        private static string ReadData(string file)
        {
            string path = DataPath(file);
            return File.Exists(path) ? File.ReadAllText(path).Trim() : null;
        }

        private static string Field(string name, string value)
        {
            return string.IsNullOrEmpty(value) ? "" : " " + name + "=" + value;
        }
    }
}
