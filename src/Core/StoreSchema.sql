CREATE TABLE [Transactions] ([TransactionNumber] INT IDENTITY(1,1) PRIMARY KEY, [TransactionDate] DATETIME NOT NULL, [Total] DECIMAL(18,2) NULL);
CREATE TABLE [AuditLog] ([AuditLogID] INT IDENTITY(1,1) PRIMARY KEY, [LogDate] DATETIME NOT NULL, [Description] NVARCHAR(255) NULL);
CREATE TABLE [Configuration] ([NextTransactionNumber] INT NOT NULL);
INSERT INTO [Configuration] ([NextTransactionNumber]) VALUES (@next);
CREATE TABLE [ModuleLicense] ([ModuleNumber] INT NOT NULL, [ModuleName] NVARCHAR(50) NOT NULL, [LicenseKey] NVARCHAR(100) NULL);
