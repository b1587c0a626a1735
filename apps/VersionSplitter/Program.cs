// VersionSplitter [-verbose] edition sourceDir destinationDir version
org.dorterex.elbevio.tools.build.VersionSplitter.Main(args);
