// TldDocPreparer input output
org.dorterex.elbevio.tools.build.TldDocPreparer.Main(args);
