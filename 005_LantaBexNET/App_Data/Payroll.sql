-- The payroll system's tables that the site reads, for an installation that does not run that system alongside:
-- its users, who sign in at Login/Payroll (UserPassword is MD5 of the password; UserStatus 'false' disables).
CREATE DATABASE IF NOT EXISTS Payroll;
CREATE TABLE IF NOT EXISTS Payroll.UManUsers(UserName VARCHAR(15) NOT NULL PRIMARY KEY,UserPassword VARCHAR(50),UserStatus VARCHAR(5) NOT NULL DEFAULT 'true') ENGINE=InnoDB;
CREATE TABLE IF NOT EXISTS Payroll.ExistingYears(YearNo INT NOT NULL PRIMARY KEY) ENGINE=InnoDB;
