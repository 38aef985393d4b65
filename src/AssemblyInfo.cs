using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("ListLabel12.Tests")]
