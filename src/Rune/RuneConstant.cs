/*
 * Fixed rune limits and tuning numbers, kept as compile-time constants.
 */
namespace Rune {
	public class RuneConstant {

		public const int max_type = 8;
		public const int max_star = 5;
		public const int max_level = 15;
		public const float increment_per_level = 1.1f;
		public const int max_rune_equipped = 6;

		public const int remove_price = 10;

		public const int init_slot = 50;

	}
}
