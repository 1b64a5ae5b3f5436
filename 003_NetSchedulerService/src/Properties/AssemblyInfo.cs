using System.Runtime.CompilerServices;

// The tests drive the service's own classes.
[assembly: InternalsVisibleTo("Tests")]
