/*
 * Contract for fetching a single Setting by its integer id.
 */
namespace Ellenia.Pawnshop.Services.Model {
  public interface ISettingsService {
    Setting GetSetting(int id);
  }
}
