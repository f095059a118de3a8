// The tests (tests/IxdaRex.Tests.csproj) reach the program's internal classes.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("IxdaRex.Tests")]
