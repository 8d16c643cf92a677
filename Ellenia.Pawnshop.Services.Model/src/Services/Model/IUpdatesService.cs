/*
 * Contract for finding an Update for the given Version and License, and downloading its bytes.
 */
using System;

using Ellenia.Core.Services.Model;

namespace Ellenia.Pawnshop.Services.Model {
  public interface IUpdatesService {
    Update CheckUpdates(Version current, License license);
    Update StartupCheckUpdates(Version current, License license);
    byte[] GetUpdate(Update update);
  }
}
