using System.Runtime.CompilerServices;

// The tests check the licence signature verification (RsaManaged) directly. Under Mono, reaching
// internals through this attribute makes the runtime read every assembly attribute, so none of
// them may name a WPF type (such as ThemeInfo), or the test host crashes.
[assembly: InternalsVisibleTo("Pawnshop.Tests")]
