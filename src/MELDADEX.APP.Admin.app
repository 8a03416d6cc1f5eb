<?xml version="1.0" encoding="utf-8"?>
<application type="MELDADEX.APP.Admin.Core.AdminCoreBuilder">
  <module number="100" enabled="true" type="MELDADEX.APP.Admin.Core.AdminModuleBuilder" />
</application>
