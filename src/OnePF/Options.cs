using System.Collections.Generic;
using UnityEngine;

namespace OnePF
{
    /// <summary>
    /// Defaults: inventory check on with a 10 s timeout, 5 s for store discovery. storeKeys and
    /// prefferedStoreNames start empty, not null.
    /// </summary>
    public class Options
    {
        // 发现可用商店的等待时间
        public const int DISCOVER_TIMEOUT_MS = 5000;
        // 验证游戏库存的等待时间
        public const int INVENTORY_CHECK_TIMEOUT_MS = 10000;

        /**
		 * The client may set Android and Amazon verification options.<p>
		 * In Google, this mode is called "Verification".
		 * <p>
		 * In Amazon, this mode is called "Receipt Validation".<p>
		 * <p>The client must set a proper verification mode depending on the environment and stage of development.
		 */
        public OptionsVerifyMode verifyMode;
        /**
		 * If set to false, checking the store to restore purchases/entitlements will be skipped.
		 * <p>
		 * Be default, inventory check is enabled. */
        public bool checkInventory = true;
        /**
		 * Timeout to check inventory when initializing the billing. By default, this timeout is 10 seconds.
		 */
        public int checkInventoryTimeoutMs = INVENTORY_CHECK_TIMEOUT_MS;
        /**
		 * You may specify shared secret for each of available stores. This parameter is used to verify an item purchase in Google Play.
		 */
        public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
        /**
		 * Specifies stores that should be used as preffered.
		 */
        public string[] prefferedStoreNames = new string[] { };

        /**
		 * Specifies the timeout for store discovery.<p>
		 * By default, this timeout is 5 seconds.
		 */
        public int discoveryTimeoutMs = DISCOVER_TIMEOUT_MS;
    }

	/**
	 * See <a href="http://www.onepf.org/openiab-ios">http://www.onepf.org/openiab-ios</a>
	 */
		public class OpenIAB_iOS {
			/// <summary>
			/// Store name for the iOS store, read-only at runtime.
			/// </summary>
			public static readonly string STORE = "appstore";

		}
}
